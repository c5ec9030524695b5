using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The daily production throughput report filter screen, as its view imports it.
    /// </summary>
    public interface IDailyProductionThroughputReportFilterViewModel : IReportFilterSearchViewModel<ReportPackPoductionThroughputFilterDTO>
    {
    }
}
