/*
 * Holds the wash area scope check report criteria: a date range with time bounds, pack codes, a
 * lot, description and comment matches, a brush batch, check results, and speciality, site and
 * operator ids.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaScopeCheckFilterDTO : ReportFilterTransferObject
    {
        #region Filters
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        // unique code for pack
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public int? LotNumber { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public string Comment { get; set; }
        public ReportFilterTypeEnum CommentFilterType { get; set; }
        public string BrushBatchNumber { get; set; }
        /// <summary>
        /// The check results are bool? here, though the report row holds them as text. Each has
        /// three states, null, true and false, so leaving one unset is distinct from false.
        /// </summary>
        public bool? OverallResult { get; set; }
        public bool? ValveSeperationResult { get; set; }
        public bool? LeakTestResult { get; set; }
        public bool? VisualInspectionResult { get; set; }

        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        #endregion
    }
}
