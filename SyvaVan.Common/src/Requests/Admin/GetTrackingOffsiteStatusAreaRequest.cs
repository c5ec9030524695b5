using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the offsite filter area
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetTrackingOffsiteStatusAreaRequest : CustomRequest
    {
    }
}
