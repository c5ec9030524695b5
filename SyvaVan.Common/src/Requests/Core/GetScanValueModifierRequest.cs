/*
 * Single-entity fetch request adding no members to GetEntityRequest.
 */
namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetScanValueModifierRequest: GetEntityRequest
    { }
}
