/*
 * Extends the pack detail report row with a scope check: the brush batch, a comment, the valve
 * separation, leak and visual results as text, and a pass flag with a result text.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaScopeCheckDTO : ReportPackDetailDTO
    {
        #region Properties       
        public string BrushBatchNumber { get; set; }
        public string Comment { get; set; }
        public string ValveSeperationResult { get; set; }
        public string LeakTestResult { get; set; }
        public string VisualInspectionResult { get; set; }
        public bool IsPass { get; set; }
        public string Result { get; set; }
        #endregion
    }
}
