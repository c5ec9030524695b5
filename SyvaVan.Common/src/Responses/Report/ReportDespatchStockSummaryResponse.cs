using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch stock summary report.
    /// </summary>
    public sealed class ReportDespatchStockSummaryResponse : SearchEntityResponse<ReportDespatchStockSummaryDTO>
    {
    }
}
