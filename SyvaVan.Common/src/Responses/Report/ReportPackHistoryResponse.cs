using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack history report.
    /// </summary>
    public sealed class ReportPackHistoryResponse : SearchEntityResponse<ReportPackHistoryDTO>
    {
    }
}
