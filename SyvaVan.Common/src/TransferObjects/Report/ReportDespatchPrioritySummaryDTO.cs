using System;
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "Despatch Priority Summary" report.
    /// 
    /// </summary>
    public sealed class ReportDespatchPrioritySummaryDTO : TransferObject
    {
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String GIAI { get; set; }
        public String Description { get; set; }
        public int TotalDespatch { get; set; }
        /// <summary>
        /// The three counts are nullable, so a missing count stays distinct from zero;
        /// TotalDespatch is always present.
        /// </summary>
        public int? NoOfTemporaryDespatch { get; set; }
        public int? NoOfPermanentDespatch { get; set; }
        public int ? NoOfNoPriorityDespatch { get; set; }
    }
}
