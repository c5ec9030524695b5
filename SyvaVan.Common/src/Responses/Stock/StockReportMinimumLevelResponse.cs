/*
 * Paged minimum stock level report rows with page and record totals.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockReportMinimumLevelResponse : SearchEntityResponse<StockReportMinimumLevelDTO>
    {
    }
}
