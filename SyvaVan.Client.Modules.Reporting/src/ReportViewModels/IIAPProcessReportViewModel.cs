using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The IAP process report screen, as its view imports it.
    /// </summary>
    public interface IIAPProcessReportViewModel : IReportSearchResultsViewModel<ReportIAPProcessFilterDTO, ReportIAPProcessDTO>
    {
    }
}
