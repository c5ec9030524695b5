namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the details of a repair service location
    /// </summary>
    public sealed class GetRepairServiceLocationRequest : GetEntityRequest
    {
    }
}
