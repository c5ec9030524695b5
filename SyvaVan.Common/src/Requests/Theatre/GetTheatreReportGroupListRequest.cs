using Agatha.Common;

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Agatha caches responses on the client for 24 hours in LookupsClient.
    /// </summary>
    [EnableClientResponseCachingAttribute(Region = "LookupsClient", Hours = 24)]
    public sealed class GetTheatreReportGroupListRequest : GetEntityListRequest
    {
    }
}
