/*
 * Result of scanning at the wash area. It gives a scan status, whichever washer or washer cart was
 * matched, information and warning text, and whether any washer is ultrasonic.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using TransferObjects.Admin;
    using TransferObjects.Core;
    using TransferObjects.Despatch;
    using TransferObjects.Inventory;
    using TransferObjects.Stock;
    using SyvaVan.Common.Enums;

    public sealed class ScanWashAreaResultDTO : TransferObject
    {
        public ScanStatusEnum Status { get; set; }

        public WasherHeaderDTO Washer { get; set; }

        public WasherCartHeaderDTO WasherCart { get; set; }

        public string Information { get; set; }

        public string Warning { get; set; }

        public bool AnyWasherUltrasonic { get; set; }
    }
}
