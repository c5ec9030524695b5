/*
 * Derives from EntityListResponse with StockSubComponentDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class GetSubComponentsResponse : EntityListResponse<StockSubComponentDTO>
    {
    }
}
