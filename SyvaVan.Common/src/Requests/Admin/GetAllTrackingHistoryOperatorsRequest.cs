namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve all operators who have done tracking activaties
    /// </summary>
    public sealed class GetAllTrackingHistoryOperatorsRequest : GetEntityListRequest
    {
    }
}
