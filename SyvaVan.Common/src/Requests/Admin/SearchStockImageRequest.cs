/*
 * Search request filtered by StockImageFilterDTO, a filter SearchBulkStockImageRequest also uses.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchStockImageRequest : SearchEntityRequest<StockImageFilterDTO>
    {
    }
}
