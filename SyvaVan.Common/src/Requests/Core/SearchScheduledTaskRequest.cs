/*
 * Sealed SearchEntityRequest filtered by a ScheduledTaskFilterDTO, adding nothing else.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SearchScheduledTaskRequest: SearchEntityRequest<ScheduledTaskFilterDTO>
    { }
}
