using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// <para>Retrieves a full list of all the unique light areas in the tracking history
    /// (reports, screens)</para>
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetTrackingHistoryAreaRequest : CustomRequest
    {
    }
}
