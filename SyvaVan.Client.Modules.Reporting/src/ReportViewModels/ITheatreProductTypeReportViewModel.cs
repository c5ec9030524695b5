using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The theatre product type report screen, as its view imports it.
    /// </summary>
    public interface ITheatreProductTypeReportViewModel : IReportSearchResultsViewModel<ReportTheatreProductTypeFilterDTO, ReportTheatreProductTypeDTO>
    {
    }
}
