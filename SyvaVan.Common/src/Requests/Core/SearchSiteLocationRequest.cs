using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to search for a set of SiteLocations
    /// </summary>
    public sealed class SearchSiteLocationRequest: SearchEntityRequest<SiteLocationFilterDTO>
    {
    }
}
