/*
 * Holds the out-of-service report criteria: out and return date ranges, a duration comparison,
 * machine type and ids, reason texts, sites, operators and status lists.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Represents a filter value for the out of service report.
    /// </summary>
    public sealed class ReportOutOfServiceFilterDTO : ReportFilterTransferObject
    {
        #region Filters
        public DateTime? OutDateFrom { get; set; }
        public DateTime? OutDateTo { get; set; }
        public DateTime? ReturnDateFrom { get; set; }
        public DateTime? ReturnDateTo { get; set; }
        /// <summary>
        /// This is a plain bool, so it is false unless set, while the date bounds around it are
        /// nullable.
        /// </summary>
        public bool IsStillOutOfService { get; set; }
        public int? DurationHours { get; set; }
        public int? DurationMins { get; set; }
        /// <summary>
        /// Duration, DurationHours and DurationMins are stored independently alongside
        /// DurationFilterType, and nothing in this class converts between them.
        /// </summary>
        public double? Duration { get; set; }
        public ReportNumericFilterTypeEnum DurationFilterType { get; set; }
        
        public TrackedEntityTypeEnum? MachineType { get; set; }
        public List<Guid> MachineIds { get; set; }
        public List<string> OutReasonTextList { get; set; }
        public List<string> ReturnReasonTextList { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<TrackedEntityStatusEnum> OutOfServiceStatusList { get; set; }
        public List<TrackedEntityStatusEnum> ReturnToServiceStatusList { get; set; }
        #endregion
    }
}
