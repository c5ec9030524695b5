using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The IAP vacuum packing report screen, as its view imports it.
    /// </summary>
    public interface IIAPVacuumPackingReportViewModel : IReportSearchResultsViewModel<ReportIAPVacuumPackingFilterDTO, ReportIAPVacuumPackingDTO>
    {
    }
}
