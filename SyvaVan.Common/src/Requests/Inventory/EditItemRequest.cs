using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for editing an item
    /// </summary>
    public sealed class EditItemRequest : SaveEntityRequest<PackItemActionEditDTO> { }
}
