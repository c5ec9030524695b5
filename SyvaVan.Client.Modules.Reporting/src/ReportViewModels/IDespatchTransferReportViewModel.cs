using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch transfer report screen, as its view imports it.
    /// </summary>
    public interface IDespatchTransferReportViewModel : IReportSearchResultsViewModel<ReportDespatchTransferFilterDTO, ReportDespatchTransferDTO>
    {
    }
}
