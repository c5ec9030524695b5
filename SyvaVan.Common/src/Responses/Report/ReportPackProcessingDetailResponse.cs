using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack processing detail report.
    /// </summary>
    public sealed class ReportPackProcessingDetailResponse : SearchEntityResponse<ReportPackProcessingDetailDTO>
    {
    }
}
