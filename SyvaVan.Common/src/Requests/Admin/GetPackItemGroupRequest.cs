namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Contains request information to get a single pack item group.
    /// </summary>
    public sealed class GetPackItemGroupRequest : GetEntityRequest
    {
    }
}
