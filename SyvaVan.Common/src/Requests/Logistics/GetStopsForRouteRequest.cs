using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Lists the stops that belong to the route given by RouteId.
    /// </summary>
    public sealed class GetStopsForRouteRequest : GetEntityListRequest
    {
        /// <summary>
        /// Id for the route
        /// </summary>
        public Guid RouteId { get; set; }
    }
}
