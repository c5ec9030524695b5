/*
 * Sealed GetEntityRequest subclass with no members; only its type marks a scope check fetch.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class GetScopeCheckRequest : GetEntityRequest
    {
    }
}
