/*
 * Searches with StockImageFilterDTO, shared with SearchStockImageRequest, so only the type
 * differs.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchBulkStockImageRequest : SearchEntityRequest<StockImageFilterDTO>
    {
    }
}
