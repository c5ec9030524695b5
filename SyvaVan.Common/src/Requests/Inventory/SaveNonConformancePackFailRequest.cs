using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a non-conformance bulk pack fail
    /// </summary>
    public sealed class SaveNonConformancePackFailRequest : SaveEntityRequest<NonConformanceBulkPackFailDTO> { }
}
