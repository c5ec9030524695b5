using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Lists vehicles at the given site that are not assigned to a route.
    /// </summary>
    public sealed class GetVehiclesNotOnRouteRequest : GetEntityListRequest
    {
        /// <summary>
        /// Id for the site location
        /// </summary>
        public Guid SiteLocationId { get; set; }
    }
}
