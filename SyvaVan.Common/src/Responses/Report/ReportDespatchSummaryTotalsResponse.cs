using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch summary totals report.
    /// </summary>
    public sealed class ReportDespatchSummaryTotalsResponse : SearchEntityResponse<ReportDespatchSummaryTotalsDTO>
    {
    }
}
