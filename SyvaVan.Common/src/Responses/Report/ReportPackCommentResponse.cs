using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack comment report.
    /// </summary>
    public sealed class ReportPackCommentResponse : SearchEntityResponse<ReportPackCommentDTO>
    {
    }
}
