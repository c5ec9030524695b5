/*
 * RemoveEntityRequest for a washer with a free-text deactivation reason, null unless set.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class RemoveWasherRequest : RemoveEntityRequest
    {
        public string DeactivationReason { get; set; }
    }
}
