/*
 * Returns a single full received-stock transfer object in Entity.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class ReceiveStockResponse : EntityResponse<ReceiveStockFullDTO>
    {
    }
}
