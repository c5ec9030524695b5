/*
 * Sealed GetEntityRequest subtype with no added members, so its type alone identifies it.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetGTINAssignRequest : GetEntityRequest
    {
    }
}
