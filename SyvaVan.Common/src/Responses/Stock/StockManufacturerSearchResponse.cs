using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Paged search results for stock manufacturers.
    /// </summary>
    public sealed class StockManufacturerSearchResponse : SearchEntityResponse<StockManufacturerHeaderDTO>
    {
    }
}
