using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search Non Conformance packs to list on grid
    /// </summary>
    public sealed class SearchNonConformancePackRequest : SearchEntityRequest<NonConformancePackFilterDTO> { }
}
