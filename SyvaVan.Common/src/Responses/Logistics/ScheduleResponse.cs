using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply returning one route schedule, for GetScheduleRequest and SaveScheduleRequest.
    /// </summary>
    public sealed class ScheduleResponse : EntityResponse<ScheduleDTO>
    {
    }
}
