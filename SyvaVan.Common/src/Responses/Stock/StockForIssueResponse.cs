/*
 * Holds two stock issue responses: one carrying a stock item scan result, one carrying a full
 * issue record.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockForIssueSearchResponse : CustomResponse
    {
        public ScanStockItemResultDTO ScanStockItemResult { get; set; }
    }

    public sealed class StockIssueResponse : EntityResponse<StockIssueFullDTO>
    {
    }
}
