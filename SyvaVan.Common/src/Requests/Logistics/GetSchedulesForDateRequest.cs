using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for gets schedules for date
    /// </summary>    
    public sealed class GetSchedulesForDateRequest : SearchEntityRequest<ScheduleFilterDTO>
    {
    }
}
