using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch issue grouped by location report screen, as its view imports it.
    /// </summary>
    public interface IDespatchIssueGroupedByLocationReportViewModel : IReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueViewDTO>
    {
    }
}
