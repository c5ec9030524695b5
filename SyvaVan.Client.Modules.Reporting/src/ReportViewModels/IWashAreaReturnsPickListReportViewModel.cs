using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The wash area returns pick list report screen, as its view imports it.
    /// </summary>
    public interface IWashAreaReturnsPickListReportViewModel : IReportSearchResultsViewModel<ReportWashAreaReturnsPickListFilterDTO, ReportWashAreaReturnsPickListDTO>
    {
    }
}
