/*
 * Describes one pack as shown at the manual wash stage. It holds the pack ids, load time,
 * trackable flag, lot, codes, status reason, alert and set-check flags, quantity, status and
 * priority.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.Enums;

    public sealed class ManualWashPackDTO : TransferObject
    {
        #region Properties

        public Guid PackId { get; set; }

        public Guid PackDetailId { get; set; }

        /// <summary>
        /// Nullable, unlike the two ids above, which hold Guid.Empty when unset.
        /// </summary>
        public DateTime? DateTimeLoaded { get; set; }

        public bool IsTrackable { get; set; }

        public int LotNumber { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public string StatusReason { get; set; }

        public bool IsAlertOrFlagAssigned { get; set; }

        public bool IsSetCheckOutstanding { get; set; }

        public int Quantity { get; set; }

        public TrackedEntityStatusEnum PackStatus { get; set; }

        public PackPriorityEnum CurrentPriority { get; set; }

        #endregion
    }
}
