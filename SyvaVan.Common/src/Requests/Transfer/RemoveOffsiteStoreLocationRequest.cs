/*
 * Sealed RemoveEntityRequest subclass with no members; only its type marks offsite store location
 * removal.
 */
namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class RemoveOffsiteStoreLocationRequest : RemoveEntityRequest
    {
    }
}
