using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the stock module history report.
    /// </summary>
    public sealed class ReportStockModuleHistoryResponse : SearchEntityResponse<ReportStockModuleHistoryDTO>
    {
    }
}
