using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock module expiring report screen, as its view imports it.
    /// </summary>
    public interface IStockModuleExpiringReportViewModel : IReportSearchResultsViewModel<StockReportExpiringStockFilterDTO, StockReportExpiringStockDTO>
    {
    }
}
