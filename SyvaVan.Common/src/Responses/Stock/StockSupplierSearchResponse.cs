/*
 * Paged search results of stock supplier header records with totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockSupplierSearchResponse : SearchEntityResponse<StockSupplierHeaderDTO>
    {
    }
}
