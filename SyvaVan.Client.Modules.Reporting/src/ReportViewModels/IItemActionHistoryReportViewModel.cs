using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The item action history report screen, as its view imports it.
    /// </summary>
    public interface IItemActionHistoryReportViewModel : IReportSearchResultsViewModel<ReportItemActionHistoryFilterDTO, ReportItemActionHistoryDTO>
    {
    }
}
