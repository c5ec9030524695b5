/*
 * Returns an unpaged list of stock supplier header records.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockSupplierListResponse : EntityListResponse<StockSupplierHeaderDTO>
    {
    }
}
