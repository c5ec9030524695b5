using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The daily production throughput report screen, as its view imports it.
    /// </summary>
    public interface IDailyProductionThroughputReportViewModel : IReportSearchResultsViewModel<ReportPackPoductionThroughputFilterDTO, ReportPackPoductionThroughputDTO>
    {
    }
}
