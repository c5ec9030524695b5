using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The pack processing detail report screen, as its view imports it.
    /// </summary>
    public interface IPackProcessingDetailReportViewModel : IReportSearchResultsViewModel<ReportPackProcessingDetailFilterDTO, ReportPackProcessingDetailDTO>
    {
    }
}
