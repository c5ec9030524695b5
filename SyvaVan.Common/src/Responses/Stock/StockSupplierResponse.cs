/*
 * Returns one full stock supplier record in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockSupplierResponse : EntityResponse<StockSupplierFullDTO>
    {
    }
}
