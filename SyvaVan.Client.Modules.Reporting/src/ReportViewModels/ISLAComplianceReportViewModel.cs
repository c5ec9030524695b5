using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The SLA compliance report screen, as its view imports it.
    /// </summary>
    public interface ISLAComplianceReportViewModel : IReportSearchResultsViewModel<ReportSLAComplianceFilterDTO, ReportSLAComplianceDTO>
    {
    }
}
