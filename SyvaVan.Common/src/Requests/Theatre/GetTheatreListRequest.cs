/*
 * Cached lookup list request with one optional Guid filter.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Responses are kept on the client for Caching.LookupsClientCacheExpiryHrs hours in the
    /// LookupsClient region.
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetTheatreListRequest : GetEntityListRequest {
        /// <summary>
        /// Nullable, so the filter can be left unset.
        /// </summary>
        public Guid? TheatreReportGroupId { get; set; }
    }
      
}
