namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the details of a theatre item group
    /// </summary>
    public sealed class GetTheatreItemGroupRequest : GetEntityRequest
    {
    }
}
