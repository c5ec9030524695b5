using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The return offsite duration report screen, as its view imports it.
    /// </summary>
    public interface IReturnOffsiteDurationReportViewModel : IReportSearchResultsViewModel<ReportReturnOffsiteDurationFilterDTO, ReportReturnOffsiteDurationDTO>
    {
    }
}
