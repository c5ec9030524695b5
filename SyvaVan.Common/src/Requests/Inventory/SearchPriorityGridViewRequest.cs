using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search packs for a priority screen grid view
    /// </summary>
    public sealed class SearchPriorityGridViewRequest : SearchEntityRequest<PackPriorityFilterDTO> { }
}
