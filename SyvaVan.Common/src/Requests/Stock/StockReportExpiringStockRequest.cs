/*
 * Sealed search request typed on StockReportExpiringStockFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class StockReportExpiringStockRequest : SearchEntityRequest<StockReportExpiringStockFilterDTO> { }
}
