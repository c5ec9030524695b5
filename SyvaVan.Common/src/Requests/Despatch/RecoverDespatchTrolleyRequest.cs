/*
 * Sealed RecoverEntityRequest adding no members, distinguished only by type.
 */
namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class RecoverDespatchTrolleyRequest: RecoverEntityRequest
    {}
}
