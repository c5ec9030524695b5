using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Paged list of the schedules for one date.
    /// </summary>
    public sealed class GetSchedulesForDateResponse : SearchEntityResponse<ViewScheduleHeaderDTO>
    {
    }
}
