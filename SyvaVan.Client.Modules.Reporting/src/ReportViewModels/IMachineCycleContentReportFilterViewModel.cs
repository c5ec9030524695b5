using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The machine cycle content report filter screen, as its view imports it.
    /// </summary>
    public interface IMachineCycleContentReportFilterViewModel : IReportFilterSearchViewModel<ReportMachineCycleContentFilterDTO>
    {
    }
}
