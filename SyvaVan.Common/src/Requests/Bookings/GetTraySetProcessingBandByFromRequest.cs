using System;

namespace SyvaVan.Common.Requests.Bookings
{
    /// <summary>
    /// Finds the tray set processing band of a site that starts at the given value; used to keep
    /// bands apart.
    /// </summary>
    public sealed class GetTraySetProcessingBandByFromRequest : CustomRequest
    {
        public int From { get; set; }

        public Guid SiteLocationId { get; set; }
    }
}
