/*
 * Serializable search-result form of a pack, extending PackDTO with display strings, lookup names,
 * loan and lock details and media counts. Its only logic lies in read-only properties:
 * OwnerSiteName reads from OwnerSite, and each image, document and video flag is derived from a
 * settable count on every read.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
	/// <summary>
	/// This DTO has only the pack details needed to build the pack on the primary form. It is used as the Pack's DTO
	/// on the search result list.
	/// </summary>
	[Serializable]
    public class PackHeaderDTO : PackDTO
	{
		public Guid PackDetailId { get; set; }
		public bool IsPrioritySet { get; set; }
        public bool IsAlertOrFlagAssigned { get; set; }
        public string PackCategory { get; set; }
        public LookupNameEnum? PackTypeName { get; set; }
        public string PackType { get; set; }
        public LookupNameEnum? PackItemTypeName { get; set; }
        public string Speciality { get; set; }
        public string DefaultTransferPoint { get; set; }
        public string LastOperator { get; set; }
        public Guid AutoclaveId { get; set; }
        public int? AutoclaveCycle { get; set; }
        public DateTime? DeactivationDate { get; set; }
        public string DeactivationOperatorName { get; set; }
        public long PackSkillLevel { get; set; }
        public DateTime IntroducedDate { get; set; }
        public LookupNameEnum? PackItemRating { get; set; }

        public string CurrentSite { get; set; }
        
        public string CurrentSiteFullName { get; set; }

        /// <summary>
        /// OwnerSite is the sole input to OwnerSiteName below, so setting this property is enough
        /// for the name to appear.
        /// </summary>
        public ForeignKeyItem OwnerSite { get; set; }
        

		public string StatusReason { get; set; }
        public string Comment1 { get; set; }

        public string OffSitePositionDesc { get; set; }

        //Instrument Qty
        public int InstrumentQuantity { get; set; }
        public string ShelfLocationDesc { get; set; }

        public bool IsLoanSet { get; set; }
        public bool IsLoanedOffsite { get; set; }

        public LoanTypeEnum? LoanType { get; set; }
        public string LoanSiteName { get; set; }
        public string CurrentLoanKitReference { get; set; }
        public string PriorityComment { get; set; }

        public Guid? LockReasonId { get; set; }
        /// <summary>
        /// Returns OwnerSite.Description, or an empty string when OwnerSite is null, so reading it
        /// with no owner site does not throw; having no setter, it is recomputed on each read and
        /// XmlSerializer does not write it.
        /// </summary>
        public string OwnerSiteName { get => OwnerSite != null ? OwnerSite.Description : string.Empty; }
        public string LastDespatchLocation { get; set; }
        public Guid? LastDespatchLocationId { get; set; }
        public string LastInvoiceReference { get; set; }
        public bool ActiveNonConformance { get; set; }
        public bool HasHospital { get; set; }

        public int ImageAssignedCount { get; set; }
        /// <summary>
        /// A count of 0 makes both image flags false, 1 makes IsImageAssigned true and
        /// HasMultiImage false, and 2 or more makes both true; a negative count also gives false
        /// for both.
        /// </summary>
        public bool IsImageAssigned
        {
            get { return ImageAssignedCount > 0; }
        }
        public bool HasMultiImage
        {
            get { return ImageAssignedCount > 1; }
        }

        public int DocumentAssignedCount { get; set; }
        /// <summary>
        /// Same thresholds as the image flags, applied to DocumentAssignedCount; the technical,
        /// instruction and information flags below are set on their own and are not derived from
        /// this count.
        /// </summary>
        public bool IsDocumentAssigned
        {
            get { return DocumentAssignedCount > 0; }
        }
        public bool HasMultiDoc
        {
            get { return DocumentAssignedCount > 1; }
        }

        public bool IsTechnicalDocumentAssigned { get; set; }
        public bool IsInstructionDocumentAssigned { get; set; }
        public bool IsInformationDocumentAssigned { get; set; }

        public int VideoAssignedCount { get; set; }
        /// <summary>
        /// Video flags use the same above-zero and above-one thresholds on VideoAssignedCount.
        /// </summary>
        public bool IsVideoAssigned
        {
            get { return VideoAssignedCount > 0; }
        }
        public bool HasMultiVideo
        {
            get { return VideoAssignedCount > 1; }
        }
    }
}
