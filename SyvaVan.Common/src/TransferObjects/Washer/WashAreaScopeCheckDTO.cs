/*
 * Scope check record for the wash area, holding identifiers, which checks to record, the brush
 * batch and comment. The nullable results let a check that has not been done stay distinct from
 * pass or fail.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class WashAreaScopeCheckDTO : TransferObject
    {
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public bool IsRecordValve { get; set; }
        public bool IsRecordLeak { get; set; }
        public bool IsRecordInspection { get; set; }
        public string BrushBatchNumber { get; set; }
        public string Comment { get; set; }
        public bool? ValveSeperationResult { get; set; }
        public bool? LeakTestResult { get; set; }
        public bool? VisualInspectionResult { get; set; }
    }
}
