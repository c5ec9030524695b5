/*
 * Sealed RecoverEntityRequest subclass with no members; only its type marks washer cart recovery.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class RecoverWasherCartRequest : RecoverEntityRequest
    {
    }
}
