using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The wash area status report screen, as its view imports it.
    /// </summary>
    public interface IWashAreaStatusReportViewModel : IReportSearchResultsViewModel<ReportWashAreaStatusFilterDTO, ReportWashAreaStatusDTO>
    {
    }
}
