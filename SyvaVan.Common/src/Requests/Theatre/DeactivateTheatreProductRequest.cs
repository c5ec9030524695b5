/*
 * Sealed RemoveEntityRequest subclass with no members; only its type identifies theatre product
 * deactivation.
 */
namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class DeactivateTheatreProductRequest : RemoveEntityRequest
    {
    }
}
