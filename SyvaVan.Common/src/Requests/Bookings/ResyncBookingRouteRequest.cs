/*
 * Request message that names a single booking route by its Guid.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class ResyncBookingRouteRequest : CustomRequest
    {
        public Guid RouteId { get; set; }
    }
}
