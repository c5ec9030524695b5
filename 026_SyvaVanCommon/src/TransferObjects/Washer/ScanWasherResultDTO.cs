namespace SyvaVan.Common.TransferObjects.Washer
{
    using TransferObjects.Admin;
    using TransferObjects.Carts;
    using TransferObjects.Core;
    using TransferObjects.Despatch;
    using TransferObjects.Distribution;
    using TransferObjects.Inventory;
    using TransferObjects.Queue;
    using TransferObjects.Recall;
    using TransferObjects.Robotics;
    using TransferObjects.Services;
    using TransferObjects.Stock;
    using TransferObjects.Tracing;
    using TransferObjects.User;
    using TransferObjects.Utilities;
    using TransferObjects.WebServices;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Result of scanning a washer: status, washer header and messages.
    /// </summary>
    public sealed class ScanWasherResultDTO : TransferObject
    {
        public ScanStatusEnum Status { get; set; }

        public WasherHeaderDTO Washer { get; set; }

        public string Information { get; set; }

        public string Warning { get; set; }
    }
}
