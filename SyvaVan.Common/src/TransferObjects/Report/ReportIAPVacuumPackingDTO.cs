/*
 * Extends the pack detail report row with vacuum packing data: who started it and when, a packing
 * reference, a comment, a duration and a pass flag.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportIAPVacuumPackingDTO : ReportPackDetailDTO
    {
        #region Properties       
        public string StartOperatorName { get; set; }
        public DateTime StartDate { get; set; }
        public string PackingReference { get; set; }
        public string Comment { get; set; }
        public string DurationText { get; set; }
        public long DurationSeconds { get; set; }
        public bool IsPass { get; set; }
        #endregion
    }
}
