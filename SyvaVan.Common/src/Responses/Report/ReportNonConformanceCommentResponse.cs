using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the non conformance comment report.
    /// </summary>
    public sealed class ReportNonConformanceCommentResponse : SearchEntityResponse<ReportNonConformanceCommentDTO>
    {
    }
}
