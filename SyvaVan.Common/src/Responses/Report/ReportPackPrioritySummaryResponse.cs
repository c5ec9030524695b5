using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack priority summary report.
    /// </summary>
    public sealed class ReportPackPrioritySummaryResponse : SearchEntityResponse<ReportPackPrioritySummaryDTO>
    {
    }
}
