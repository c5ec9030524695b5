namespace SyvaVan.Common.Requests.Requests
{
    /// <summary>
    /// Request object for Delete
    /// </summary>
    public sealed class RemoveReportProductionHoursRequest : RemoveEntityRequest
    {
    }
}
