/*
 * Describes one pack being received in a tracking transfer. It holds the pack's ids, codes and
 * description, alert state, default transfer point, cost centre and budget links, trackability,
 * lot and quantity, priority at despatch, store location and trolley.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackTrackingTransferReceiveDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public Guid PackDetailId { get; set; }
        public Nullable<DateTime> DateTimeLoaded { get; set; }
        public string PackItemType { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public bool IsAlertAssigned { get; set; }
        /// <summary>
        /// Not nullable, unlike the cost centre, level and budget holder ids below, which can be
        /// unset.
        /// </summary>
        public Guid DefaultTransferPointId { get; set; }
        public string DefaultTransferPointName { get; set; }
        public Nullable<Guid> CostCentreId { get; set; }
        public Nullable<Guid> Level1Id { get; set; }
        public Nullable<Guid> Level2Id { get; set; }
        public Nullable<Guid> BudgetHolderId { get; set; }
        public bool IsTrackable { get; set; }
        /// <summary>
        /// LotNumber and Quantity are plain ints and read 0 when not set.
        /// </summary>
        public int LotNumber { get; set; }
        public int Quantity { get; set; }
        public PackPriorityEnum PriorityAtDespatch { get; set; }
        public Nullable<Guid> StoreLocationId { get; set; }
        /// <summary>
        /// Nullable trolley id, with TrolleyName alongside it.
        /// </summary>
        public Nullable<Guid> TrolleyId { get; set; }
        public string TrolleyName { get; set; }
    }
}
