/*
 * Scan result for a storage cabinet; it adds the scanned pack details to the shared result base.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackStorageCabinetDTO : ScanPackResultBaseDTO
    {
        public PackTrackingStorageCabinetDTO Pack { get; set; }
    }
}
