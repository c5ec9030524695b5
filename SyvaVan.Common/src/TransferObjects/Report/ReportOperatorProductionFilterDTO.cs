/*
 * Gathers the criteria for the operator production report: date and time bounds, area names,
 * sites, operators and statuses, flags to leave out IAP reprint and packing, and options for the
 * summary count, PackSMV and export with hours.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportOperatorProductionFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        public List<string> AreaNames { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public bool ExcludeIAPReprint { get; set; }
        public bool ExcludeIAPPacking { get; set; }
        public bool ShowPackSMV { get; set; }
        /// <summary>
        /// SummaryCount uses ReportFilterLookupsEnum, and the two flags after it are separate
        /// booleans, so both can be set at once.
        /// </summary>
        public ReportFilterLookupsEnum SummaryCount { get; set; }
        public bool SummaryCountIncludeMissing { get; set; }
        public bool SummaryCountRemoveMissing { get; set; }
        public bool ExportResultsWithHours { get; set; }
    }
}
