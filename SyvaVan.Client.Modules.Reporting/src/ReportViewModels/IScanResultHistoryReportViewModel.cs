using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The scan result history report screen, as its view imports it.
    /// </summary>
    public interface IScanResultHistoryReportViewModel : IReportSearchResultsViewModel<ReportScanResultHistoryFilterDTO, ReportScanResultHistoryDTO>
    {
    }
}
