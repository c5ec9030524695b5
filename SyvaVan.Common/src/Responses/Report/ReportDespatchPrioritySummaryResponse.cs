using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch priority summary report.
    /// </summary>
    public sealed class ReportDespatchPrioritySummaryResponse : SearchEntityResponse<ReportDespatchPrioritySummaryDTO>
    {
    }
}
