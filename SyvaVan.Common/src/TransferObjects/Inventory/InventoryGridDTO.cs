/*
 * Describes one pack row of the inventory grid. It flattens identity, lock, location, status,
 * costing, document, media, loan and extract data into one object. Most members are plain settable
 * values. Four read-only properties are computed on every read. Three of them compare a media
 * count against one, and one ORs the three per-kind document flags. It derives from
 * ActivatableObject.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.ComponentModel;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// The Inventory Grid DTO
    /// </summary>
    /// <remarks>This will hold all the property of the pack while it is in a specific storage location</remarks>
    public class InventoryGridDTO : ActivatableObject
    {
        #region properties

        public Guid PackDetailId { get; set; }
        /// <summary>
        /// VersionNo is an int, while VersionCreated is held as a string.
        /// </summary>
        public int VersionNo { get; set; }
        public string VersionCreated { get; set; }
        public string Description { get; set; }
        public int Lot { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public bool IsLocked { get; set; }
        public bool IsAlertOrFlagAssigned { get; set; }
        public bool IsTrackable { get; set; }
        public bool IsTemplate { get; set; }
        public PackPriorityEnum CurrentPackPriority { get; set; }
        public PackSLAStatusEnum SLAStatus { get; set; }

        public string QualityControl { get; set; }
        public string PackCategory { get; set; }

        public string PackItemType { get; set; }
        /// <summary>
        /// Pack type and item type are nullable LookupNameEnum values, kept beside the free-text
        /// PackItemType string.
        /// </summary>
        public LookupNameEnum? PackTypeName { get; set; }
        public LookupNameEnum? PackItemTypeName { get; set; }
        public string Speciality { get; set; }
        public string DefaultTransferPoint { get; set; }
        /// <summary>
        /// Non-nullable, so it is Guid.Empty when not set. The name and colour strings beside it
        /// are set separately.
        /// </summary>
        public Guid DefaultTransferPointId { get; set; }
        public string DefaultTransferPointBackgroundColour { get; set; }
        public string DefaultTransferPointForegroundColour { get; set; }
        public string LastOperator { get; set; }
        public DateTime? LastScanned { get; set; }
        public string LockedBy { get; set; }
        public DateTime? LockCreationDateTime { get; set; }
        public Guid? LockReasonId { get; set; }
        public string CurrentSite { get; set; }
        public string OwnerSite { get; set; }
        public Guid OwnerSiteId { get; set; }
        public string OwnerSiteDescription { get; set; }
        public string CurrentLocation { get; set; }
        public Guid CurrentLocationId { get; set; }
        public TrackedEntityTypeEnum CurrentLocationType { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime IntroducedDate { get; set; }
        public LookupNameEnum? PackItemRating { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public string Position { get; set; }
        public string OffsitePosition { get; set; }
        public bool IsImageAssigned { get; set; }
        public bool IsTechnicalDocumentAssigned { get; set; }
        public bool IsInstructionDocumentAssigned { get; set; }
        public bool IsInformationDocumentAssigned { get; set; }
        /// <summary>
        /// The weight is carried twice: once as text and once as a decimal. Each is set on its own,
        /// and this class does not derive one from the other.
        /// </summary>
        public string WeightInKg { get; set; }
        public decimal Weight { get; set; }
        public string LockComment { get; set; }
        /// <summary>
        /// Nullable floats, so a row can leave any cost or SMV figure unset.
        /// </summary>
        public float? TraySMV { get; set; }
        public float? TrayCost { get; set; }
        public float? StockSMV { get; set; }
        public float? StockCost { get; set; }
        public PackLoanStatusEnum LoanStatus { get; set; }
        public string SerialNumber { get; set; }
        public bool ActiveNonConformance { get; set; }
        public bool ActiveConcession { get; set; }
        public bool ExpiredConcession { get; set; }
        /// <summary>
        /// Non-nullable even when ActiveConcession is false, so a row with no concession still
        /// holds DateTime.MinValue by default.
        /// </summary>
        public DateTime ConcessionExpiryDate { get; set; }
        public int QtyOfInstruments { get; set; }
        public int QtyOfComponents { get; set; }
        public int QtyOfMissing { get; set;  }

        public DateTime? ExpiresDate { get; set; }

        /// <summary>
        /// A nullable bool, separate from ExpiresDate.
        /// </summary>
        public bool? ExpiresDateToTime { get; set; }

        //Multi Document, Video ,Image
        public int PackVideoCount { get; set; }
        public int PackImageCount { get; set; }
        public int PackDocCount { get; set; }

        /// <summary>
        /// True only when more than one video is counted. For example, 0 or 1 gives false and 2
        /// gives true. A negative count also gives false.
        /// </summary>
        public bool HasMultiVideo
        {
            get
            {
                return PackVideoCount > 1;
            }
        }

        /// <summary>
        /// Same rule as HasMultiVideo, applied to PackImageCount. For example, a count of 3 gives
        /// true.
        /// </summary>
        public bool HasMultiImage
        {
            get
            {
                return PackImageCount > 1;
            }
        }

        /// <summary>
        /// Same rule, applied to PackDocCount. It is independent of the three document-kind flags
        /// used by IsDocumentAssigned.
        /// </summary>
        public bool HasMultiDoc
        {
            get
            {
                return PackDocCount > 1;
            }
        }

        /// <summary>
        /// Has no setter and is recomputed on every read. For example, if only
        /// IsInformationDocumentAssigned is true, this returns true. It returns false only when all
        /// three flags are false.
        /// </summary>
        public bool IsDocumentAssigned
        {
            get
            {
                return IsTechnicalDocumentAssigned || IsInstructionDocumentAssigned || IsInformationDocumentAssigned;
            }
        }

        /// <summary>
        /// Stored rather than derived, so it is set separately from PackVideoCount, unlike
        /// HasMultiVideo.
        /// </summary>
        public bool IsVideoAssigned { get; set; }

        //External Loan Kit tab
        public DateTime? PurchaseDate { get; set; }
        public decimal? PurchasePrice { get; set; }
        public string ExternalLoanKitReference { get; set; }

        //Versioning
        public bool IsVersioningRequired { get; set; }

        //Skill Level
        public string SkillLevel { get; set; }

        //CL Extract
        public bool? IsCLExtractRequired { get; set; }
        public DateTime? LastCLExtractDate { get; set; }
        public string LastCLExtractDateMessage { get; set; }

        #endregion
    }
}
