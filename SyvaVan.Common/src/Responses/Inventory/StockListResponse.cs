/*
 * Derives from EntityListResponse with ForeignKeyItem entries and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects;

    public sealed class StockListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
