using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all SiteLocations
    /// </summary>
    public sealed class GetAllSiteLocationRequest : GetEntityListRequest { }
}
