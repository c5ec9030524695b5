using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Reply returning a stock item with full detail.
    /// </summary>
    public sealed class StockItemResponse : EntityResponse<StockItemFullDTO>
    {
    }
}
