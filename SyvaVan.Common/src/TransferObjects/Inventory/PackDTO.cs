/*
 * Abstract serializable base holding the pack fields shared by its concrete forms, such as the
 * header form used for search results. It has no behaviour, only settable properties, so every
 * value is whatever the producer assigned. Nullable members can be left unset, while plain value
 * types such as CreationDate, Lot or DefaultTransferPointId always carry a value, their type
 * default if never assigned.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Base class of the different flavours of Pack DTO.
    /// </summary>
    [Serializable]
    public abstract class PackDTO : VersionedObject
    {
        public Guid PackId { get; set; }
        public int VersionNo { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public string Position { get; set; }
        public bool IsLocked { get; set; }
        public string Description { get; set; }
        public string QualityControl { get; set; }
        /// <summary>
        /// Costs and standard values here are float, while PurchasePrice and Weight below are
        /// decimal, so arithmetic mixing them needs an explicit conversion in C#.
        /// </summary>
        public float? TraySMV { get; set; }
        public float? TrayCost { get; set; }
        public float? StockSMV { get; set; }
        public float? StockCost { get; set; }
        public bool IsTrackable { get; set; }
        public int CreationLot { get; set; }
        public int Lot { get; set; }
        public DateTime? LastScanned { get; set; }
        public DateTime CreationDate { get; set; }
        public bool? IsPatientIdRequired { get; set; }
        public PackPriorityEnum CurrentPackPriority { get; set; }

        public Guid DefaultTransferPointId { get; set; }
        public Guid DefaultTransferPointCostCentreId { get; set; }

        /// <summary>
        /// These lock details sit beside IsLocked, but nothing in this class keeps them in step
        /// with it.
        /// </summary>
        public string LockComment { get; set; }
        public string LockedBy { get; set; }
        public DateTime? LockCreationDateTime { get; set; }

        public int? ChamberNumber { get; set; }
        public DateTime? PurchaseDate { get; set; }
        public decimal? PurchasePrice { get; set; }
        public string PackItemType { get; set; }

        public decimal? Weight { get; set; }
        public bool IsTemplate { get; set; }

        public string Product { get; set; }
        public string SerialNumber { get; set; }

        public TrackedEntityTypeEnum? ParentType { get; set; }
        public Guid? CurrentLocationId { get; set; }
        public string CurrentLocation { get; set; }

        public string OwnerSiteShortCode { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string AltCode { get; set; }
    }
}
