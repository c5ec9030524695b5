using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The machine cycle content report screen, as its view imports it.
    /// </summary>
    public interface IMachineCycleContentReportViewModel : IReportSearchResultsViewModel<ReportMachineCycleContentFilterDTO, ReportMachineCycleContentDTO>
    {
    }
}
