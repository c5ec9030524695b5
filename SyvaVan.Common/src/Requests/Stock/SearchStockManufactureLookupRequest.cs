/*
 * Sealed search request typed on StockManufacturerLookupFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SearchStockManufactureLookupRequest : SearchEntityRequest<StockManufacturerLookupFilterDTO> { }
}
