using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch priority summary report screen, as its view imports it.
    /// </summary>
    public interface IDespatchPrioritySummaryReportViewModel : IReportSearchResultsViewModel<ReportDespatchPrioritySummaryFilterDTO, ReportDespatchPrioritySummaryDTO>
    {
    }
}
