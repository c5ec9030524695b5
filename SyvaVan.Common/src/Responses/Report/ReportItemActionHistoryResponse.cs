using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the item action history report.
    /// </summary>
    public sealed class ReportItemActionHistoryResponse : SearchEntityResponse<ReportItemActionHistoryDTO>
    {
    }
}
