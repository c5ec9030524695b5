/*
 * Parameterless custom request whose responses are cached on the client like the other lookup
 * lists.
 */
using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Cached in the LookupsClient region for LookupsClientCacheExpiryHrs hours.
    /// </summary>
    [EnableClientResponseCachingAttribute(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetTheatreReportGroupTheatreListRequest : CustomRequest
    {
    }
}
