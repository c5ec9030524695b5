using SyvaVan.Common.TransferObjects.Logistics.Schedule;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Unpaged list of the scheduled routes already despatched.
    /// </summary>
    public sealed class GetDepatchedScheduledRoutesResponse : EntityListResponse<ScheduledRouteHeaderDTO>
    {
    }
}
