/*
 * Sealed search request on StockItemFilterDTO, sharing its filter type with
 * SearchStockItemRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SearchStockItemBarcodeRequest : SearchEntityRequest<StockItemFilterDTO> { }
}
