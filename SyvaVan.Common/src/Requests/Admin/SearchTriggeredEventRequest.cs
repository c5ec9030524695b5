/*
 * Search request filtered by TriggeredEventFilterDTO, adding no members.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchTriggeredEventRequest : SearchEntityRequest<TriggeredEventFilterDTO>
    {
    }
}
