using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The theatre use report screen, as its view imports it.
    /// </summary>
    public interface ITheatreUseReportViewModel : IReportSearchResultsViewModel<ReportTheatreUseFilterDTO, ReportTheatreUseDTO>
    {
    }
}
