/*
 * Search response whose result rows are StockImageHeaderDTO items from the Stock transfer objects.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class BulkStockImageSearchResponse : SearchEntityResponse<StockImageHeaderDTO>
    {
    }
}
