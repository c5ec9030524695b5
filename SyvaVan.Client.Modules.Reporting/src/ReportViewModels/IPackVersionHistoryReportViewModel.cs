using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The pack version history report screen, as its view imports it.
    /// </summary>
    public interface IPackVersionHistoryReportViewModel : IReportSearchResultsViewModel<ReportPackVersionHistoryFilterDTO, ReportPackVersionHistoryDTO>
    {
    }
}
