using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock module stock reject report filter screen, as its view imports it.
    /// </summary>
    public interface IStockModuleStockRejectReportFilterViewModel : IReportFilterSearchViewModel<StockReportRejectionFilterDTO>
    {
    }
}
