using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch issue report screen, as its view imports it.
    /// </summary>
    public interface IDespatchIssueReportViewModel : IReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueDTO>
    {
    }
}
