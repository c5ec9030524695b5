using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// <para>Retrieves a full list of all the non conformance area locations
    /// (Non Conformance Area Locations)</para>
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetNCTrackingStatusAreaRequest : CustomRequest
    {
    }
}
