/*
 * Gathers the criteria for the despatch pack-type summary: optional date and time bounds, two
 * flags for how time relates to date, and Guid lists for item types, sites and transfer points.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchPackTypeSummaryFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        /// <summary>
        /// The lists have no initializer, so an unset list is null rather than empty, and a reader
        /// must handle both.
        /// </summary>
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> TransferPointIds { get; set; }
    }
}
