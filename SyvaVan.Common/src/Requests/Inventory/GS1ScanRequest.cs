namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to scan a GS1 code
    /// </summary>
    public class GS1ScanRequest : CustomRequest
    {
        /// <summary>
        /// GS1 to process end to end
        /// </summary>
        public string ScannedCode { get; set; }
    }
}
