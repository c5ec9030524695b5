/*
 * Derives from EntityListResponse with PackFullDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackListResponse : EntityListResponse<PackFullDTO>
    {
    }
}
