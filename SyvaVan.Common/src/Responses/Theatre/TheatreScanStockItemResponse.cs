/*
 * Returns the result of scanning a stock item in a theatre.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreScanStockItemResponse : CustomResponse
    {
        public ScanStockItemResultDTO ScanStockItemResult { get; set; }
    }
}
