/*
 * Cached lookup list request that carries two optional Guid filters.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Agatha keeps responses client-side for Caching.LookupsClientCacheExpiryHrs hours in the
    /// LookupsClient region.
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetTheatreGroupListRequest : GetEntityListRequest {
        /// <summary>
        /// Nullable, so a sender can omit this filter entirely.
        /// </summary>
        public Guid? TheatreReportGroupId { get; set; }
        /// <summary>
        /// Nullable, so a sender can omit this filter entirely.
        /// </summary>
        public Guid? HospitalId { get; set; }
    }
      
}
