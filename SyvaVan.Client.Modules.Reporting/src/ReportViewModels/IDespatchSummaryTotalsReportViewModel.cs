using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch summary totals report screen, as its view imports it.
    /// </summary>
    public interface IDespatchSummaryTotalsReportViewModel : IReportSearchResultsViewModel<ReportDespatchSummaryTotalsFilterDTO, ReportDespatchSummaryTotalsDTO>
    {
    }
}
