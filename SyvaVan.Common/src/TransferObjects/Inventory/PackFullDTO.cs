/*
 * Serializable full pack record extending PackWithIDDTO with the fields an edit needs: lookup ids,
 * label counts, wash and sterilising settings, SLA values, version and clone flags and child
 * collections. The constructor gives each collection an empty list, so a new instance can be added
 * to without null checks. Members marked XmlIgnore are left out by XmlSerializer, and the
 * constructor still runs on deserialization, so Comments, Alerts and BulkComments come back as
 * empty lists. The image flags have no setter and are derived from ImageAssignedCount on every
 * read, so XmlSerializer does not write them.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Admin;

    [Serializable]
    public class PackFullDTO : PackWithIDDTO, IPackItemTypeDependent
    {
        /// <summary>
        /// All five lists start empty; assigning null through a setter removes that guarantee for
        /// that list.
        /// </summary>
        public PackFullDTO()
		{
			this.Comments = new List<PackCommentDTO>();
			this.Alerts = new List<PackAlertDTO>();
			this.Items = new List<PackItemDTO>();
            this.SectionGroups = new List<LookupFullDTO>();
            BulkComments = new List<BulkUpdatePackCommentDTO>();
		}

		public byte[] PackVersion { get; set; }
		public Guid PackItemTypeId { get; set; }
		public Guid SiteLocationId { get; set; }
		public Guid OwnerSiteId { get; set; }
		public int? BasedOnVersionNo { get; set; }

		public string ChangeRequestedBy { get; set; }
		public string ChangeImplementedBy { get; set; }
		public string ChangeReason { get; set; }

		public bool IsEditingPackItems { get; set; }

		public Guid? SpecialityId { get; set; }
        public Guid? PackGroupId { get; set; }
        public Guid? PackSterileMethodId { get; set; }
        public Guid? SecondarySterileMethodId { get; set; }
		public int? Temp { get; set; }

        public Guid? PackCategoryId { get; set; }
        public Guid? PackSkillLevelId { get; set; }
        public Guid? PackManufacturerId { get; set; }
        public Guid? SupplierId { get; set; }
        public Guid? PackModelId { get; set; }
        public Guid? PackRatingId { get; set; }

        public bool? IsPackingSkipped { get; set; }
        public bool? IsCEMarkPrinted { get; set; }
        public bool? IsSingleUsePrinted { get; set; }
        public bool IsVersioningRequired { get; set; }
        /// <summary>
        /// Label counts are nullable ints, so null and zero are separate values, and this class
        /// does not convert one to the other.
        /// </summary>
        public int? NoOfCheckLists { get; set; }
        public int? NoOfMainLabels { get; set; }
        public int? NoOfSecondaryLabels { get; set; }
        public int? NoOfHeavyLabels { get; set; }
        public int? NoOfPriorityLabels { get; set; }
        public int? NoOfMissingItemsLabels { get; set; }
        public int? NoOfFreeFormatLabels { get; set; }

        public Guid? AutoclaveId { get; set; }
        public Guid? CycleId { get; set; }
        public SetCheckingPackStatusEnum? SetCheckingStatus { get; set; }
        public bool? MustInspectWashArea { get; set; }
        public bool? MustInspectIAP { get; set; }
        /// <summary>
        /// The wash-area and IAP inspection flags here have Original counterparts further down;
        /// MustSetCheckWashArea and its original are plain bools, while the other two pairs are
        /// nullable.
        /// </summary>
        public bool MustSetCheckWashArea { get; set; }

        public string FreeFormatLabel { get; set; }
        public bool? PrintTrayFlyer { get; set; }
        public bool PrintHeavyLabel { get; set; }
        public int? ShelfLifeOverride { get; set; }
        public bool? IsRecordValve { get; set; }
        public bool? IsRecordLeak { get; set; }
        public bool? IsRecordInspection { get; set; }

        public Guid? PackMachineWashMethodId { get; set; }
        public Guid? PackManualWashMethodId { get; set; }
        public Guid? PackUltrasonicWashMethodId { get; set; }
        public Guid? PackWasherProgramTypeId { get; set; }
        public Guid? PackAutoclaveProgramTypeId { get; set; }
        public bool? AutoclaveOptionalAfterVacPack { get; set; }
		/// <summary>
		/// These reference Guids are not nullable, so they always hold a value, their type default
		/// if never assigned.
		/// </summary>
		public Guid UniqueCodeRef { get; set; }
		public Guid UserCodeRef { get; set; }
		public Guid GIAIRef { get; set; }
		public Guid AltCodeRef { get; set; }
        public string CoreCode { get; set; }
        public bool UpdateUniqueCode { get; set; }
        public string GTINCode { get; set; }

		/// <summary>
		/// SLA Audit Period in Minutes
		/// </summary>
		public int? SLABreachTime { get; set; }

		/// <summary>
		/// SLA Pack Validation Period in Days
		/// </summary>
		public int? SLAPeriod { get; set; }

		/// <summary>
		/// SLA Priority Period (= SLA - (priority applicable days x Pack Skill Level number)
		/// </summary>
		public int? SLAPriorityPeriod { get; set; }

        /// <summary>
        /// Auto-set pack to Priority if it is not flagged for Next Day processing and it is within the number of days of when it needs to be back in CSSD
		/// </summary>
		public bool? SLASetPriority { get; set; }

        /// <summary>
        /// XmlIgnore keeps this list out of XML output only; the attribute has no effect on
        /// serialization through Serializable.
        /// </summary>
        [XmlIgnore]
        public List<PackCommentDTO> Comments { get; set; }
        [XmlIgnore]
        public List<PackAlertDTO> Alerts { get; set; }
		public List<PackItemDTO> Items { get; set; }
        public List<LookupFullDTO> SectionGroups { get; set; }
        /// <summary>
        /// ItemsCount is a separate settable number and is not computed from Items, so the two can
        /// differ unless the producer keeps them equal.
        /// </summary>
        public int ItemsCount { get; set; }
        public bool IsDoingBulkUpdate { get; set; }
        [XmlIgnore]
        public List<BulkUpdatePackCommentDTO> BulkComments { get; set; }

        public int FlagCycle { get; set; }
        public string FlagMessage { get; set; }
        public PackLoanStatusEnum LoanStatus { get; set; }

        public bool IsNewVersionRequired { get; set; }
        public bool IsCloneRequired { get; set; }
        public Guid? OriginalPackId { get; set; }
        public bool RemoveRedundantNvalneNixableRecords { get; set; }
        public bool? OriginalMustInspectWashArea { get; set; }
        public bool? OriginalMustInspectIAP { get; set; }
        public bool OriginalMustSetCheckWashArea { get; set; }

        public Guid? TheatreItemGroupId { get; set; }
        public int ImageAssignedCount { get; set; }
        /// <summary>
        /// True when ImageAssignedCount is above zero; a count of 1 makes this true and
        /// HasMultiImageAssigned false, and a count of 3 makes both true.
        /// </summary>
        public bool IsImageAssigned
        {
            get { return ImageAssignedCount > 0; }
        }

        public bool HasMultiImageAssigned
        {
            get { return ImageAssignedCount > 1; }
        }

        /// <summary>
        /// Document and video counts have no derived flags on this class, unlike PackHeaderDTO,
        /// which computes IsDocumentAssigned and IsVideoAssigned from the same counts.
        /// </summary>
        public int DocumentAssignedCount { get; set; }
        public int VideoAssignedCount { get; set; }

        public int? ComplexityRating { get; set; }
        public bool? IncludeStockInRating { get; set; }

        public bool IsCreatingSingleFromStock { get; set; }
        /// <summary>
        /// The previous and next detail ids and NumberOfVersions are XmlIgnore, so XML
        /// deserialization leaves them at null or zero.
        /// </summary>
        [XmlIgnore]
        public Guid? PreviousPackDetailId { get; set; }
        [XmlIgnore]
        public Guid? NextPackDetailId { get; set; }
        [XmlIgnore]
        public int NumberOfVersions { get; set; }

        [XmlIgnore]
        public bool? IsCLExtractProcess { get; set; }
    }
}
