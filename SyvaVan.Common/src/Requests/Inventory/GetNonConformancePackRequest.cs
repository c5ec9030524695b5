using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get a Non Conformance pack
    /// </summary>
    public sealed class GetNonConformancePackRequest : GetEntityRequest { }
}
