using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Reply returning a stock manufacturer with full detail.
    /// </summary>
    public sealed class StockManufacturerResponse : EntityResponse<StockManufacturerFullDTO>
    {
    }
}
