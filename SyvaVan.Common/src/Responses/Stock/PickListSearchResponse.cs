/*
 * Paged list of stock issue headers returned by a pick list search.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class PickListSearchResponse : SearchEntityResponse<StockIssueHeaderDTO>
    {
    }
}
