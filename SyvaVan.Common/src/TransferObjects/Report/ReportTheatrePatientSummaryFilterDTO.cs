/*
 * Gathers the criteria for the theatre patient summary: creation date and time bounds, whether to
 * include cancelled and current records, the theatres, and a graph flag.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatrePatientSummaryFilterDTO : ReportFilterTransferObject
    {
        /// <summary>
        /// Sets this report's record cap to a fixed 200,000; with no setter it cannot be changed
        /// per request.
        /// </summary>
        public override int MaximumRecordsReturned => 200000;
        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        public TimeSpan? CreateTimeFrom { get; set; }
        public TimeSpan? CreateTimeTo { get; set; }
        public long? CreateTimeFromTicks { get; set; }
        public long? CreateTimeToTicks { get; set; }
        public bool IncludeCancelledRecords { get; set; }
        public bool IncludeCurrentRecords { get; set; }
        public List<Guid> TheatreIds { get; set; }
        public bool IsDisplayGraph { get; set; }
    }
}
