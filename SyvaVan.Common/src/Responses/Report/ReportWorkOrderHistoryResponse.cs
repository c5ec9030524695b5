using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the work order history report.
    /// </summary>
    public sealed class ReportWorkOrderHistoryResponse : SearchEntityResponse<ReportWorkOrderHistoryDTO>
    {
    }
}
