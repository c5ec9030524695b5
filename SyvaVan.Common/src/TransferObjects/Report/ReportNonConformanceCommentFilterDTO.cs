/*
 * Holds the criteria for the non-conformance comment report. It has two date ranges with
 * time-of-day bounds and free-text fields paired with match-type enums. It also carries pack and
 * stock codes, status lists, many id lists, and target completion and concession expiry ranges.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportNonConformanceCommentFilterDTO : ReportFilterTransferObject
    {
        #region Filters
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// These ticks sit beside TimeFrom and TimeTo and are not derived from them here. The
        /// Action range below repeats the same pattern.
        /// </summary>
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }

        public DateTime? ActionDateFrom { get; set; }
        public DateTime? ActionDateTo { get; set; }
        public TimeSpan? ActionTimeFrom { get; set; }
        public TimeSpan? ActionTimeTo { get; set; }
        public long? ActionTimeFromTicks { get; set; }
        public long? ActionTimeToTicks { get; set; }
        /// <summary>
        /// Being nullable, this flag has three states, so an unset value can be told apart from
        /// false.
        /// </summary>
        public bool? IsRecordClosed { get; set; }

        public string NonConformanceUniqueCode { get; set; }
        /// <summary>
        /// Each ReportFilterTypeEnum companion is a plain enum property, so when left unset it
        /// holds the enum's zero value rather than null.
        /// </summary>
        public ReportFilterTypeEnum NCUniqueCodeFilterType { get; set; }
        public string Comment { get; set; }
        public ReportFilterTypeEnum CommentFilterType { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public int? LotNumber { get; set; }
        public int? CycleNumber { get; set; }
        public string Machine { get; set; }
        public ReportFilterTypeEnum MachineFilterType { get; set; }
        
        /// <summary>
        /// The selected status strings and the status lists below are separate properties, and
        /// nothing here builds one from the other.
        /// </summary>
        public string SelectedPackStatus { get; set; }
        public string SelectedPackNewStatus { get; set; }
        public List<TrackedEntityStatusEnum> PackStatusList { get; set; }
        public List<TrackedEntityStatusEnum> PackNewStatusList { get; set; }
        public string StockUniqueCode { get; set; }
        public string StockDescription { get; set; }
        public ReportFilterTypeEnum StockDescriptionFilterType { get; set; }
        public string StockGIAI { get; set; }

        /// <summary>
        /// No list in this class is created in a constructor, so each one stays null until
        /// assigned.
        /// </summary>
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> ModuleIds { get; set; }
        public List<Guid> TheatreIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> CreationOperatorIds { get; set; }
        public List<Guid> SignOffOperatorIds { get; set; }
        public List<Guid> NonConformanceReasonIds { get; set; }
        public List<string> ProcessDescriptions { get; set; }
        public List<string> NewProcessDescriptions { get; set; }
        public List<Guid> AccountableOperatorIds { get; set; }
        public List<Guid> PatientImpactIds { get; set; }
        public DateTime? TargetCompletionDateFrom { get; set; }
        public DateTime? TargetCompletionDateTo { get; set; }
        /// <summary>
        /// Unlike the enum properties above, this one is nullable, so leaving it unset is distinct
        /// from any enum value.
        /// </summary>
        public ConcessionStatusEnum? ConcessionStatus { get; set; }
        public DateTime? ConcessionExpiryDateFrom { get; set; }
        public DateTime? ConcessionExpiryDateTo { get; set; }
        public List<Guid> NonConformanceRootCauseIds { get; set; }
        public List<Guid> CategoryIds { get; set; }
        /// <summary>
        /// This non-nullable enum and the bool below default to their zero values, the enum's zero
        /// member and false, when not set.
        /// </summary>
        public FilterExclusionTypeEnum AdhocRecord { get; set; }
        public bool ReportRequired { get; set; }
        public List<Guid> PackNonConformanceCommentIds { get; set; }
        public Guid? PackNonConformanceId { get; set; }
        #endregion
    }
}
