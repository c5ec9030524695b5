using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to hold filter data from "Pack Poduction Throughput" report.
    /// </summary>
    public sealed class ReportPackPoductionThroughputFilterDTO : ReportFilterTransferObject
    {
        /// <summary>
        /// Date is a single day, not a range.
        /// </summary>
        public DateTime? Date { get; set; }
        public ReportProcessingAreaEnum ProcessingArea { get; set; }
        public List<TrackedEntityStatusEnum> IncludedStatus { get; set; }
        /// <summary>
        /// SiteLocationId is non-nullable, so an unset value arrives as Guid.Empty.
        /// </summary>
        public Guid SiteLocationId { get; set; }
        public bool DisplayContentTotal { get; set; }
        public bool HideChartTotal { get; set; }
        // Fields for Internal use only, to be ignored by End User UI
        public List<Guid> ProcessingSiteIds { get; set; }
        /// <summary>
        /// Positions holds status values, the same type as IncludedStatus.
        /// </summary>
        public List<TrackedEntityStatusEnum> Positions { get; set; }

        public ReportPackPoductionThroughputFilterDTO() : base() { }
    }
}
