/*
 * Sealed search request typed on StockReportMinimumLevelFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class StockReportMinimumLevelRequest : SearchEntityRequest<StockReportMinimumLevelFilterDTO> { }
}
