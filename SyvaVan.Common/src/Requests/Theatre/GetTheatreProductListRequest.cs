/*
 * List request for theatre products whose responses are cached on the client.
 */
using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Agatha keeps each response in the LookupsClient region for LookupsClientCacheExpiryHrs
    /// hours, so edits may appear late on clients.
    /// </summary>
    [EnableClientResponseCachingAttribute(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetTheatreProductListRequest : GetEntityListRequest
    {
    }
}
