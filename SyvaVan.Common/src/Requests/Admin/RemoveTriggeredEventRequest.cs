/*
 * Remove request for a triggered event, with no members beyond RemoveEntityRequest.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class RemoveTriggeredEventRequest : RemoveEntityRequest
    {
    }
}
