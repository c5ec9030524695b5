/*
 * Result of scanning a washer. It holds the scan status, the matched washer header, and
 * information and warning messages.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using TransferObjects.Admin;
    using TransferObjects.Core;
    using TransferObjects.Despatch;
    using TransferObjects.Inventory;
    using TransferObjects.Stock;
    using SyvaVan.Common.Enums;

    public sealed class ScanWasherResultDTO : TransferObject
    {
        public ScanStatusEnum Status { get; set; }

        public WasherHeaderDTO Washer { get; set; }

        public string Information { get; set; }

        public string Warning { get; set; }
    }
}
