/*
 * Returns one stock item transfer object in Entity.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockItemTransferResponse : EntityResponse<TransferStockItemDTO>
    {
    }
}
