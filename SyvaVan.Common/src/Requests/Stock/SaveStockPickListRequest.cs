/*
 * Sealed save request on StockIssueFullDTO, the same payload type that SaveStockIssueListRequest
 * sends as a list.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveStockPickListRequest : SaveEntityRequest<StockIssueFullDTO> { }  
}
