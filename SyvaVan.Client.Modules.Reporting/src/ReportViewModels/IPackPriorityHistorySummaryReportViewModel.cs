using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The pack priority history summary report screen, as its view imports it.
    /// </summary>
    public interface IPackPriorityHistorySummaryReportViewModel : IReportSearchResultsViewModel<ReportPackPriorityFilterDTO, ReportPackPrioritySummaryDTO>
    {
    }
}
