namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request a grab a list of the repair service locations
    /// </summary>
    public sealed class GetAllRepairServiceLocationRequest : GetEntityListRequest
    {
    }
}
