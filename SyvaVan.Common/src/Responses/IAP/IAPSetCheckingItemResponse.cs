/*
 * Derives from EntityListResponse with PackItemDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.IAP;

    public sealed class IAPSetCheckingItemResponse : EntityListResponse<PackItemDTO>
    {
    }
}
