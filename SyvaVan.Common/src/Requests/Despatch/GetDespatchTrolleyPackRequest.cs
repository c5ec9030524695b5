/*
 * Single-entity fetch request adding no members to GetEntityRequest.
 */
namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetDespatchTrolleyPackRequest: GetEntityRequest
    { }
}
