using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The pack transfer activity report screen, as its view imports it.
    /// </summary>
    public interface IPackTransferActivityReportViewModel : IReportSearchResultsViewModel<ReportPackTransferActivityFilterDTO, ReportPackTransferActivityDTO>
    {
    }
}
