using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The multi site review report screen, as its view imports it.
    /// </summary>
    public interface IMultiSiteReviewReportViewModel : IReportSearchResultsViewModel<ReportMultiSiteReviewFilterDTO, ReportMultiSiteReviewDTO>
    {
    }
}
