using SyvaVan.Common.TransferObjects.Inventory;

// Alert Entity - PackAlert 
namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search packs for scanning of alerts
    /// </summary>
    public sealed class SearchPackAlertScanRequest: CustomRequest
    {
        /// <summary>
        /// Pack alert filter
        /// </summary>
        public PackAlertFilterDTO filter { get; set; }
    }
}
