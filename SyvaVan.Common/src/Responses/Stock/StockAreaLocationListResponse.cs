using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Unpaged list of stock area location headers.
    /// </summary>
    public sealed class StockAreaLocationListResponse : EntityListResponse<StockAreaLocationHeaderDTO>
    {
    }
}
