/*
 * Sealed RemoveEntityRequest with no members of its own beyond the base.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class RemoveMachineNoteRequest : RemoveEntityRequest
    {
    }
}
