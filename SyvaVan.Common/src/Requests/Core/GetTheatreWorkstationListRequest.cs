using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get full list of Theatre Workstations
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetTheatreWorkstationListRequest:CustomRequest { }
}
