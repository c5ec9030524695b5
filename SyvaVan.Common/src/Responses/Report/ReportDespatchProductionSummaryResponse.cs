using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch production summary report.
    /// </summary>
    public sealed class ReportDespatchProductionSummaryResponse : SearchEntityResponse<ReportDespatchProductionSummaryDTO>
    {
    }
}
