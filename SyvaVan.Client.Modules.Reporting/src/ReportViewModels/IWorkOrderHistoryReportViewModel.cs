using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The work order history report screen, as its view imports it.
    /// </summary>
    public interface IWorkOrderHistoryReportViewModel : IReportSearchResultsViewModel<ReportWorkOrderHistoryFilterDTO, ReportWorkOrderHistoryDTO>
    {
    }
}
