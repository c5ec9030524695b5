using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The wash area manual wash report screen, as its view imports it.
    /// </summary>
    public interface IWashAreaManualWashReportViewModel : IReportSearchResultsViewModel<ReportWashAreaManualWashFilterDTO, ReportWashAreaManualWashDTO>
    {
    }
}
