/*
 * Single-entity response carrying a StockVideoDTO, adding no members of its own.
 */
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GetStockVideoResponse : EntityResponse<StockVideoDTO>
    {
    }
}
