using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Unpaged list of stock manufacturer headers.
    /// </summary>
    public sealed class StockManufacturerListResponse : EntityListResponse<StockManufacturerHeaderDTO>
    {
    }
}
