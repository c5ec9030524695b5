using Agatha.Common;

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Client caching for 24 hours means later changes may not show until expiry.
    /// </summary>
    [EnableClientResponseCachingAttribute(Region = "LookupsClient", Hours = 24)]
    public sealed class GetTheatreReportGroupTheatreListRequest : CustomRequest
    {
    }
}
