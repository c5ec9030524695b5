/*
 * Sealed GetEntityRequest subclass with no members; only its type marks a washer header fetch.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class GetWasherHeaderRequest : GetEntityRequest
    {
    }
}
