namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single SiteLocation
    /// </summary>
    public sealed class GetSiteLocationRequest : GetEntityRequest { }
}
