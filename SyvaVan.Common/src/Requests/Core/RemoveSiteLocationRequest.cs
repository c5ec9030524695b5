namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to remove SiteLocation
    /// </summary>
    public sealed class RemoveSiteLocationRequest: RemoveEntityRequest
    {
 
    }
}
