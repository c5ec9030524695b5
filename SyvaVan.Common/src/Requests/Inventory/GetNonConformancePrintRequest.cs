using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get a print non conformance label
    /// </summary>
    public sealed class GetNonConformancePrintRequest : GetEntityRequest { }
}
