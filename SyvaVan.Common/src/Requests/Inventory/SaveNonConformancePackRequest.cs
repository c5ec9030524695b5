using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a non-conformance pack
    /// </summary>
    public sealed class SaveNonConformancePackRequest : SaveEntityRequest<NonConformancePackFullDTO> { }
}
