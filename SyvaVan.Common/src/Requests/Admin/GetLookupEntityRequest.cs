/*
 * A memberless GetEntityRequest type, declared without the client caching that GetLookupRequest
 * carries.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetLookupEntityRequest : GetEntityRequest { }
}
