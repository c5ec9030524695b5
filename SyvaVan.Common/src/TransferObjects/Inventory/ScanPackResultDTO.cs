using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Represents the result of a serverside pack scan, containing information about the scanned item.
    /// </summary>
    public sealed class ScanPackResultDTO : ScanPackResultBaseDTO
    {
        /// <summary>
        /// The list starts empty so that callers can add notifications without first checking for
        /// null.
        /// </summary>
        public ScanPackResultDTO()
        {
            Notifications = new List<string>();
        }
        public PackHeaderDTO Pack { get; set; }

    }

    /// <summary>
    /// IAP scan result; it carries the lighter IAP pack view instead of the full pack header.
    /// </summary>
    public sealed class ScanPackIAPDTO : ScanPackResultBaseDTO
    {
        public PackTrackingIAPDTO Pack { get; set; }
        /// <summary>
        /// Tells the caller the pack is in a reprint state instead of a normal packing state.
        /// </summary>
        public bool IsReprintStatus { get; set; }
        public bool IsLoanPack { get; set; }
    }
}
