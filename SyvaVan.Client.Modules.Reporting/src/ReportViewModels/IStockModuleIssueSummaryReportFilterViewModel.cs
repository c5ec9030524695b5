using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock module issue summary report filter screen, as its view imports it.
    /// </summary>
    public interface IStockModuleIssueSummaryReportFilterViewModel : IReportFilterSearchViewModel<StockReportIssueSummaryFilterDTO>
    {
    }
}
