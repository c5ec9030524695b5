using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply returning the next scheduled visit; Entity is null when none is due.
    /// </summary>
    public sealed class GetNextScheduledJobResponse : EntityResponse<NextScheduledJobDTO>
    {
    }
}
