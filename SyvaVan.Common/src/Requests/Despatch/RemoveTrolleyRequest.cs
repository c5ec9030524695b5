/*
 * Remove request that also carries a free-text DeactivationReason string.
 */
namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class RemoveTrolleyRequest : RemoveEntityRequest
    {
        public string DeactivationReason { get; set; }
    }
}
