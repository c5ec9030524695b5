/*
 * Single-entity response carrying a StockImageDTO from the Stock transfer objects.
 */
using SyvaVan.Common.TransferObjects.Stock;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GetStockImageResponse : EntityResponse<StockImageDTO>
    {
    }
}
