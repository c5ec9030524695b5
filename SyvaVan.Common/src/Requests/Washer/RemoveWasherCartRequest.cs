/*
 * RemoveEntityRequest for a washer cart with a free-text deactivation reason, null unless set.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class RemoveWasherCartRequest : RemoveEntityRequest
    {
        public string DeactivationReason { get; set; }
    }
}
