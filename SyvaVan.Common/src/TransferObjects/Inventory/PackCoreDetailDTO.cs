/*
 * Holds a pack's core identity, lot, trackable flag, status and priority, plus its default
 * transfer point as a ForeignKeyItem.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackCoreDetailDTO : TransferObject
    {
        public Guid PackId { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public int Lot { get; set; }

        public bool IsTrackable { get; set; }

        /// <summary>
        /// The enum status and StatusDescription are separate values. The description is not
        /// derived from Status here, so both must be set.
        /// </summary>
        public TrackedEntityStatusEnum Status { get; set; }

        public string StatusDescription { get; set; }

        public string PackItemType { get; set; }

        /// <summary>
        /// Carries the default transfer point as a ForeignKeyItem, not a plain string.
        /// </summary>
        public ForeignKeyItem DefaultTransferPoint { get; set; }

        public PackPriorityEnum CurrentPackPriority { get; set; }
    }
}
