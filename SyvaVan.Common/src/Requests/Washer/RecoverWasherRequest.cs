/*
 * Sealed RecoverEntityRequest subclass with no members; only its type marks washer recovery.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class RecoverWasherRequest : RecoverEntityRequest
    {
    }
}
