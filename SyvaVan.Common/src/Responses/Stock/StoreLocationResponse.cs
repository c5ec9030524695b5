/*
 * Returns one full store location record in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StoreLocationResponse : EntityResponse<StoreLocationFullDTO>
    {
    }
}
