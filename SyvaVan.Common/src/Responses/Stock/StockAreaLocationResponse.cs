using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Reply returning a stock area location with full detail.
    /// </summary>
    public sealed class StockAreaLocationResponse : EntityResponse<StockAreaLocationFullDTO>
    {
    }
}
