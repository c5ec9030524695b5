/*
 * Describes one pack at inspection. It holds the same members as ManualWashPackDTO, except for the
 * set-check flag and the pack status.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.Enums;

    public sealed class PackInspectionDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Both ids are non-nullable Guids, so an unset id is Guid.Empty.
        /// </summary>
        public Guid PackId { get; set; }

        public Guid PackDetailId { get; set; }

        public DateTime? DateTimeLoaded { get; set; }

        public bool IsTrackable { get; set; }

        public PackPriorityEnum CurrentPriority { get; set; }

        public int LotNumber { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public string StatusReason { get; set; }

        public bool IsAlertOrFlagAssigned { get; set; }

        public int Quantity { get; set; }

        #endregion
    }
}
