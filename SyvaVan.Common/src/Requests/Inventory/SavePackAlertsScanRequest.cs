using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a pack's in alerts
    /// </summary>
    public sealed class SavePackAlertsScanRequest : SaveEntityListRequest<PackAlertScanDTO>
    {
        /// <summary>
        /// Scan area that applies to every alert scan in the list being saved.
        /// </summary>
        public ScannedAreaEnum ScannedArea { get; set; }
    }
}
