/*
 * Sealed list-save request carrying StockIssueFullDTO items through SaveEntityListRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveStockIssueListRequest : SaveEntityListRequest<StockIssueFullDTO> { }  
}
