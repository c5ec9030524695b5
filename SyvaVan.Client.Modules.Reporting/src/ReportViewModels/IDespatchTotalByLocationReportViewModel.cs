using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch total by location report screen, as its view imports it.
    /// </summary>
    public interface IDespatchTotalByLocationReportViewModel : IReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueDTO>
    {
    }
}
