/*
 * Scan result for a bedside clean; it adds the scanned pack details to the shared result base.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackTheatreBedsideCleanDTO : ScanPackResultBaseDTO
    {
        public PackTrackingTheatreBedsideCleanDTO Pack { get; set; }
    }
}
