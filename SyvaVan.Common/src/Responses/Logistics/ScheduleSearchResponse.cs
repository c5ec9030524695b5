using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Paged search results for schedules.
    /// </summary>
    public sealed class ScheduleSearchResponse : SearchEntityResponse<ScheduleHeaderDTO>
    {
    }
}
