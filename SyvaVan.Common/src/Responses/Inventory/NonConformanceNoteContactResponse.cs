/*
 * Carries a NonConformanceNoteContactDTO through EntityResponse and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class NonConformanceNoteContactResponse : EntityResponse<NonConformanceNoteContactDTO>
    {
    }
}
