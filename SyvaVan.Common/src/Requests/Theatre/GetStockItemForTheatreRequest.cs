namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Takes the raw scanned or typed string, not a ScanRequestDTO.
    /// </summary>
    public sealed class GetStockItemForTheatreRequest : CustomRequest
    {
        /// <summary>
        /// Scan code or manual QR Code
        /// </summary>
        public string ScannedCode { get; set; }
    }
}
