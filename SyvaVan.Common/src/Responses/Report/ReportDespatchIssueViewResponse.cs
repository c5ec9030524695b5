using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch issue view report.
    /// </summary>
    public sealed class ReportDespatchIssueViewResponse : SearchEntityResponse<ReportDespatchIssueViewDTO>
    {
    }
}
