/*
 * Describes one pack in an area: detail id, lot and codes, priority, lock flag, last scan and
 * operator, status, default transfer point, type, speciality and store location.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PacksInAreaDTO : TransferObject
    {
        public Guid PackDetailId { get; set; }

        public string Description { get; set; }

        public int Lot { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public PackPriorityEnum CurrentPackPriority { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// Null when no scan time is recorded.
        /// </summary>
        public DateTime? LastScanned { get; set; }

        public string LastOperator { get; set; }

        /// <summary>
        /// Status is an enum and StatusDescr a separate string; StatusDescr is not computed from
        /// Status here.
        /// </summary>
        public TrackedEntityStatusEnum Status { get; set; }

        public string StatusDescr { get; set; }

        public string DefaultTransferPoint { get; set; }

        public string PackItemType { get; set; }

        public string Speciality { get; set; }

        public string StoreLocation { get; set; }
    }
}
