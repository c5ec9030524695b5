using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The IAP packing report screen, as its view imports it.
    /// </summary>
    public interface IIAPPackingReportViewModel : IReportSearchResultsViewModel<ReportIAPPackingFilterDTO, ReportIAPPackingDTO>
    {
    }
}
