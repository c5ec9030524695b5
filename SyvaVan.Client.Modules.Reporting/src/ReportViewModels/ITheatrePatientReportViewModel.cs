using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The theatre patient report screen, as its view imports it.
    /// </summary>
    public interface ITheatrePatientReportViewModel : IReportSearchResultsViewModel<ReportTheatrePatientFilterDTO, ReportTheatrePatientDTO>
    {
    }
}
