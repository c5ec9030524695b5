using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Get all vehicles for a given site.
    /// </summary>
    public sealed class GetVehiclesForSiteRequest : GetEntityListRequest
    {
        /// <summary>
        /// Site whose vehicles are listed; this is a Guid, so it can never be null.
        /// </summary>
        public Guid SiteLocationId { get; set; }
    }
}
