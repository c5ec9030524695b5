/*
 * Saves a TriggeredEventFullDTO through SaveEntityRequest, adding no members.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SaveTriggeredEventRequest : SaveEntityRequest<TriggeredEventFullDTO>
    {
    }
}
