using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch instrument banding report screen, as its view imports it.
    /// </summary>
    public interface IDespatchInstrumentBandingReportViewModel : IReportSearchResultsViewModel<ReportDespatchInstrumentBandingFilterDTO, ReportDespatchInstrumentBandingDTO>
    {
    }
}
