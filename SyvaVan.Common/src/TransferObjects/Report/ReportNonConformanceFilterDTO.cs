/*
 * Criteria for the non-conformance report. It covers two separate date and time windows, one with
 * plain and one with Action-prefixed bounds, plus text filters each paired with a
 * ReportFilterTypeEnum match type, pack and stock identifiers, status values, many id lists, and
 * target completion and concession expiry ranges.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Not sealed, so it can be subclassed, which the sealed filter classes beside it cannot be.
    /// </summary>
    public class ReportNonConformanceFilterDTO : ReportFilterTransferObject
    {
        #region Properties

        // filters
        public Nullable<DateTime> DateFrom { get; set; }

        public Nullable<DateTime> DateTo { get; set; }

        public Nullable<TimeSpan> TimeFrom { get; set; }

        public Nullable<TimeSpan> TimeTo { get; set; }

        /// <summary>
        /// Each window carries its bounds both as a TimeSpan and as raw ticks. These are
        /// independent auto-properties, so setting TimeFrom leaves TimeFromTicks null.
        /// </summary>
        public Nullable<long> TimeFromTicks { get; set; }
        public Nullable<long> TimeToTicks { get; set; }
        public Nullable<DateTime> ActionDateFrom { get; set; }

        public Nullable<DateTime> ActionDateTo { get; set; }

        public Nullable<TimeSpan> ActionTimeFrom { get; set; }

        public Nullable<TimeSpan> ActionTimeTo { get; set; }

        public Nullable<long> ActionTimeFromTicks { get; set; }
        public Nullable<long> ActionTimeToTicks { get; set; }

        /// <summary>
        /// Nullable&lt;bool&gt;, so null, true and false are three distinct values.
        /// </summary>
        public Nullable<bool> IsRecordClosed { get; set; }

        public string NonConformanceUniqueCode { get; set; }
        /// <summary>
        /// Each free-text filter here has its own match type. NonConformanceUniqueCode pairs with
        /// NCUniqueCodeFilterType, and Comment, Description, Machine and StockDescription pair with
        /// their FilterType partners.
        /// </summary>
        public ReportFilterTypeEnum NCUniqueCodeFilterType { get; set; }

        public string Comment { get; set; }
        public ReportFilterTypeEnum CommentFilterType { get; set; }

        public string UniqueCode { get; set; }
        public String UserCode { get; set; }
        public string GIAI { get; set; }

        // Pack info
        public String Description { get; set; }

        public ReportFilterTypeEnum DescriptionFilterType { get; set; }

        public Nullable<int> LotNumber { get; set; }

        /// <summary>
        /// An int here, while ReportNonConformanceDTO carries CycleNumber as a String.
        /// </summary>
        public Nullable<int> CycleNumber { get; set; }

        public string Machine { get; set; }
        public ReportFilterTypeEnum MachineFilterType { get; set; }

        /// <summary>
        /// A single status string, separate from the PackStatusList enum list below, so both can be
        /// set at once.
        /// </summary>
        public String SelectedPackStatus { get; set; }

        public string SelectedPackNewStatus { get; set; }

        public List<TrackedEntityStatusEnum> PackStatusList { get; set; }

        public List<TrackedEntityStatusEnum> PackNewStatusList { get; set; }

        public string StockUniqueCode { get; set; }

        public String StockDescription { get; set; }

        public ReportFilterTypeEnum StockDescriptionFilterType { get; set; }

        public String StockGIAI { get; set; }

        public List<Guid> TransferPointIds { get; set; }
        public String PatientRef { get; set; }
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
        public Nullable<DateTime> TargetCompletionDateFrom { get; set; }

        public Nullable<DateTime> TargetCompletionDateTo { get; set; }

        public Nullable<ConcessionStatusEnum> ConcessionStatus { get; set; }
        public Nullable<DateTime> ConcessionExpiryDateFrom { get; set; }

        public Nullable<DateTime> ConcessionExpiryDateTo { get; set; }

        public List<Guid> NonConformanceRootCauseIds { get; set; }
        public List<Guid> CategoryIds { get; set; }
        /// <summary>
        /// AdhocRecord is a FilterExclusionTypeEnum rather than a bool, so an unset instance holds
        /// that enum's zero value.
        /// </summary>
        public FilterExclusionTypeEnum AdhocRecord { get; set; }
        public bool ReportRequired { get; set; }

        #endregion Properties
    }
}
