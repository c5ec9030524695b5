using Agatha.Common;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the machine cycles
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetAllMachineCyclesRequest : CustomRequest
    {
        /// <summary>
        /// The tracking filter dto
        /// </summary>
        public TrackingHistoryFilterDTO EntityFilter { get; set; }
    }
}
