using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the batch issue report.
    /// </summary>
    public sealed class ReportBatchIssueResponse : SearchEntityResponse<ReportBatchIssueDTO>
    {
    }
}
