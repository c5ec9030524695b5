using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to update a pack item header id in a pack master
    /// </summary>
    public sealed class PackItemHeaderPackUpdateRequest : SaveEntityRequest<PackItemHeaderPackUpdateDTO> { }
}
