using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock module stock cost report screen, as its view imports it.
    /// </summary>
    public interface IStockModuleStockCostReportViewModel : IReportSearchResultsViewModel<StockReportStockCostFilterDTO, StockReportStockCostDTO>
    {
    }
}
