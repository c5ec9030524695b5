/*
 * Paged search results of received-stock header records with totals.
 */
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class ReceiveStockSearchResponse : SearchEntityResponse<ReceiveStockHeaderDTO>
    {
    }
}
