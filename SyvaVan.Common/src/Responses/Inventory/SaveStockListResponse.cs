/*
 * Derives from EntityListResponse with StockFullDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class SaveStockListResponse : EntityListResponse<StockFullDTO>
    {
    }
}
