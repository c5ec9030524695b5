/*
 * Search response whose rows are full StockImageDTO items from the Stock transfer objects.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class StockImageSearchResponse : SearchEntityResponse<StockImageDTO>
    {
    }
}
