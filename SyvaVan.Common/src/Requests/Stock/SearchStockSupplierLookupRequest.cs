/*
 * Sealed search request typed on StockSupplierLookupFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SearchStockSupplierLookupRequest : SearchEntityRequest<StockSupplierLookupFilterDTO>
    {
    }
}
