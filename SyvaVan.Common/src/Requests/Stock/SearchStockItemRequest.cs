/*
 * Sealed search request on StockItemFilterDTO, differing from SearchStockItemBarcodeRequest only
 * by type.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SearchStockItemRequest : SearchEntityRequest<StockItemFilterDTO> { }
}
