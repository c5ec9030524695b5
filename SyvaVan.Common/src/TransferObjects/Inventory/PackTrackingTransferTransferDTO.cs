/*
 * Describes one pack scanned for transfer. It holds ids, load time, codes, the default transfer
 * point, optional costing ids, lot, quantity, and the status recorded when the pack was scanned.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class PackTrackingTransferTransferDTO : TransferObject
    {
        #region Properties

        public Guid PackId { get; set; }

        public Guid PackDetailId { get; set; }

        public DateTime? DateTimeLoaded { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public Guid DefaultTransferPointId { get; set; }
        public string DefaultTransferPointName { get; set; }

        /// <summary>
        /// Four nullable ids, each null when not set. This class does not link any one of them to
        /// another.
        /// </summary>
        public Guid? CostCentreId { get; set; }
        public Guid? Level1Id { get; set; }
        public Guid? Level2Id { get; set; }
        public Guid? BudgetHolderId { get; set; }

        public bool IsTrackable { get; set; }

        public int LotNumber { get; set; }

        public int Quantity { get; set; }

        /// <summary>
        /// A separate value from any other status field. It is the one status member this class
        /// holds.
        /// </summary>
        public TrackedEntityStatusEnum StatusWhenScanned { get; set; }

        #endregion
    }
}
