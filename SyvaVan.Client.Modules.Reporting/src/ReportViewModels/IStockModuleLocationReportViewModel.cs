using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock module location report screen, as its view imports it.
    /// </summary>
    public interface IStockModuleLocationReportViewModel : IReportSearchResultsViewModel<StockReportStockLocationFilterDTO, StockReportStockLocationDTO>
    {
    }
}
