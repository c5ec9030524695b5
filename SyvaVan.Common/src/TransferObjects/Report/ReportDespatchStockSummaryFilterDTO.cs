/*
 * Gathers the criteria for the despatch stock summary: date and time bounds, stock description and
 * code matches, transfer point and site lists, and a CombineTP flag.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchStockSummaryFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public bool IsTimeLinkedToDate { get; set; }
        public bool IsTimeIndependentFromDate { get; set; }
        public string StockDescription { get; set; }
        public string StockUniqueCode { get; set; }
        public string StockUserCode { get; set; }
        /// <summary>
        /// CombineTP is a plain bool, so it is false whenever a caller leaves it unset.
        /// </summary>
        public bool CombineTP { get; set; }
        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
    }
}
