using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for returning an item
    /// </summary>
    public sealed class ReturnItemRequest : SaveEntityRequest<PackItemActionReturnDTO> { }
}
