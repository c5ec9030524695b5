/*
 * Search response, not an entity response, over ScheduledTaskDTO rows.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ScheduledTaskResponse : SearchEntityResponse<ScheduledTaskDTO>
    {
    }
}
