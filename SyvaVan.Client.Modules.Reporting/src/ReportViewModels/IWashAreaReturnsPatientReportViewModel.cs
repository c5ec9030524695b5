using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The wash area returns patient report screen, as its view imports it.
    /// </summary>
    public interface IWashAreaReturnsPatientReportViewModel : IReportSearchResultsViewModel<ReportWashAreaReturnsPatientFilterDTO, ReportWashAreaReturnsPatientDTO>
    {
    }
}
