using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the daily production throughput report.
    /// </summary>
    public sealed class DailyProductionThrouhputResponse : SearchEntityResponse<ReportPackPoductionThroughputDTO>
    {
    }
}
