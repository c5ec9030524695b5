/*
 * Sealed GetEntityRequest subclass with no members; only its type marks an offsite store location
 * lookup.
 */
namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class GetOffsiteStoreLocationRequest : GetEntityRequest
    {
    }
}
