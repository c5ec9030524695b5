using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a nonconformance note
    /// </summary>
    public sealed class SaveNonConformanceNoteRequest : SaveEntityRequest<NonConformanceNoteDTO> { }
}
