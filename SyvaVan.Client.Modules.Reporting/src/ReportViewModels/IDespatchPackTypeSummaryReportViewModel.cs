using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch pack type summary report screen, as its view imports it.
    /// </summary>
    public interface IDespatchPackTypeSummaryReportViewModel : IReportSearchResultsViewModel<ReportDespatchPackTypeSummaryFilterDTO, ReportDespatchPackTypeSummaryDTO>
    {
    }
}
