/*
 * Carries one PackCoreDetailDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackCoreDetailResponse : EntityResponse<PackCoreDetailDTO>
    {
    }
}
