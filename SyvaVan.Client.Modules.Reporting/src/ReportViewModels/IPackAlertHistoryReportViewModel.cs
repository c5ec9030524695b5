using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The pack alert history report screen, as its view imports it.
    /// </summary>
    public interface IPackAlertHistoryReportViewModel : IReportSearchResultsViewModel<ReportPackAlertHistoryFilterDTO, ReportPackAlertHistoryDTO>
    {
    }
}
