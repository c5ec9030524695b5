/*
 * Returns the result of a stock item scan alongside the shared success flag.
 */
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class ScannedStockItemResponse : CustomResponse
    {
        public ScanStockItemResultDTO ScanStockItemResult { get; set; }
    }
}
