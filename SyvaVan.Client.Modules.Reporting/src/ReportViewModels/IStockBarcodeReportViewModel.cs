using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock barcode report screen, as its view imports it.
    /// </summary>
    public interface IStockBarcodeReportViewModel : IReportSearchResultsViewModel<ReportStockBarcodeFilterDTO, ReportStockBarcodeDTO>
    {
    }
}
