/*
 * Result of scanning a washer cart. It holds the scan status, the matched cart header, and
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

    public sealed class ScanWasherCartResultDTO : TransferObject
    {
        public ScanStatusEnum Status { get; set; }

        public WasherCartHeaderDTO WasherCart { get; set; }

        public string Information { get; set; }

        public string Warning { get; set; }
    }
}
