namespace SyvaVan.Common.Requests.Requests
{
    /// <summary>
    /// Request object for Get
    /// </summary>
    public sealed class GetReportProductionHoursRequest : GetEntityRequest
    {
    }
}
