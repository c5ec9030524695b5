using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for removing a nonconformance note contact
    /// </summary>
    public sealed class RemoveNonConformanceNoteContactRequest : SaveEntityRequest<NonConformanceNoteContactDTO> { }
}
