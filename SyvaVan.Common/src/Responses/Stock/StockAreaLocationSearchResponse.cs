using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Paged search results for stock area locations.
    /// </summary>
    public sealed class StockAreaLocationSearchResponse : SearchEntityResponse<StockAreaLocationHeaderDTO>
    {
    }
}
