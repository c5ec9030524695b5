using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    ///<summary>
    /// <para>Retrieves a full list of all the tracking area location
    /// (Requests to Packaging Trays Area Locations)</para>
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetTrackingStatusAreaRequest : CustomRequest
    {
    }
}
