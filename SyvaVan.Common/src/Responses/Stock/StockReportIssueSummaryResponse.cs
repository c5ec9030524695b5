/*
 * Paged issue summary report rows with page and record totals.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockReportIssueSummaryResponse : SearchEntityResponse<StockReportIssueSummaryDTO>
    {
    }
}
