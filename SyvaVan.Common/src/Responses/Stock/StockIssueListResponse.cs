/*
 * Returns full stock issue records together with a separate list of stock item ids.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockIssueListResponse : EntityListResponse<StockIssueFullDTO>
    {
        public List<System.Guid> StockItemList { get; set; }
    }
}
