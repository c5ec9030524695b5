/*
 * Sealed search request typed on StockManufacturerFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SearchStockManufacturerRequest : SearchEntityRequest<StockManufacturerFilterDTO> { }
}
