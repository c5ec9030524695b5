/*
 * Describes one pack as scanned at wash area arrival. It covers detail id, load time, identity and
 * lot, priority and status at scan, quantities, an optional trolley and the last return location.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class PackTrackingWashAreaArrivalDTO : TransferObject
    {
        public Guid PackDetailId { get; set; }

        public DateTime? DateTimeLoaded { get; set; }

        public bool IsTrackable { get; set; }

        public int LotNumber { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public PackPriorityEnum CurrentPriority { get; set; }

        /// <summary>
        /// The status is captured at scan time, so it may differ from the pack's later status.
        /// </summary>
        public TrackedEntityStatusEnum CurrentStatusAtScan { get; set; }

        public int Quantity { get; set; }

        public long QtyOfInstruments { get; set; }

        /// <summary>
        /// The trolley id is nullable, and TrolleyName is a separate string.
        /// </summary>
        public Guid? TrolleyId { get; set; }

        public string TrolleyName { get; set; }

        public string LastReturnLocationName { get; set; }

        /// <summary>
        /// Not nullable, so an unset location reads as Guid.Empty, not null.
        /// </summary>
        public Guid LastReturnLocationId { get; set; }
    }
}
