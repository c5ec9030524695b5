/*
 * Carries a PackItemActionRemoveDTO, the same payload type as GetItemForRemoveResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class RemoveItemResponse : EntityResponse<PackItemActionRemoveDTO>
    {
    }
}
