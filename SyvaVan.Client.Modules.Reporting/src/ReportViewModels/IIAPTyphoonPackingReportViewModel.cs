using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The IAP typhoon packing report screen, as its view imports it.
    /// </summary>
    public interface IIAPTyphoonPackingReportViewModel : IReportSearchResultsViewModel<ReportIAPTyphoonPackingFilterDTO, ReportIAPTyphoonPackingDTO>
    {
    }
}
