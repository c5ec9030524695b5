/*
 * Single-entity request for a triggered event, adding no members.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetTriggeredEventRequest : GetEntityRequest
    {
    }
}
