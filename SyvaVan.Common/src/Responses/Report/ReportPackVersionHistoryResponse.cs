using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack version history report.
    /// </summary>
    public sealed class ReportPackVersionHistoryResponse : SearchEntityResponse<ReportPackVersionHistoryDTO>
    {
    }
}
