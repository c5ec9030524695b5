/*
 * Returns a list of full received-stock transfer objects.
 */
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class ReceiveStockListResponse : EntityListResponse<ReceiveStockFullDTO>
    {
    }
}
