using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock module history report screen, as its view imports it.
    /// </summary>
    public interface IStockModuleHistoryReportViewModel : IReportSearchResultsViewModel<ReportStockModuleHistoryFilterDTO, ReportStockModuleHistoryDTO>
    {
    }
}
