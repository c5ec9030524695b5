using System;

namespace SyvaVan.Common.Requests.Requests
{
    /// <summary>
    /// Finds the instrument banding setting of a site that starts at the given value; used to keep
    /// bands apart.
    /// </summary>
    public sealed class GetInstrumentBandingByFromRequest : CustomRequest
    {
        public int From { get; set; }

        public Guid SiteLocationId { get; set; }
    }
}
