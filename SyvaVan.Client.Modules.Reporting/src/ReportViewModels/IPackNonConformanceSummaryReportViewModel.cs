using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The pack non conformance summary report screen, as its view imports it.
    /// </summary>
    public interface IPackNonConformanceSummaryReportViewModel : IReportSearchResultsViewModel<ReportNonConformanceFilterDTO, ReportNonConformanceDTO>
    {
    }
}
