/*
 * Lookup list request that Agatha caches on the client through the attribute below.
 */
using Agatha.Common;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// The cache lasts Caching.LookupsClientCacheExpiryHrs hours and is shared under the
    /// LookupsClient region.
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetTheatreProductTypeListRequest : GetEntityListRequest { }     
}
