using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch issue report.
    /// </summary>
    public sealed class ReportDespatchIssueResponse : SearchEntityResponse<ReportDespatchIssueDTO>
    {
    }
}
