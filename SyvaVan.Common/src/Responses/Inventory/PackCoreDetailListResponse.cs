/*
 * Derives from EntityListResponse with PackCoreDetailDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackCoreDetailListResponse : EntityListResponse<PackCoreDetailDTO>
    {
    }
}
