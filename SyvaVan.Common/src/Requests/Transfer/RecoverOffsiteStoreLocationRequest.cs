/*
 * Sealed RecoverEntityRequest subclass with no members; only its type marks offsite store location
 * recovery.
 */
namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class RecoverOffsiteStoreLocationRequest : RecoverEntityRequest
    {
    }
}
