/*
 * Sealed RecoverEntityRequest subclass with no members; only its type identifies theatre product
 * activation.
 */
namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class ActivateTheatreProductRequest : RecoverEntityRequest
    {
    }
}
