using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get full list of Workstations
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetWorkstationListRequest : GetEntityListRequest { }
}
