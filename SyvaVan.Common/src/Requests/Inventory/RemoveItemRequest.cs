using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for removing an item
    /// </summary>
    public sealed class RemoveItemRequest : SaveEntityRequest<PackItemActionRemoveDTO> { }
}
