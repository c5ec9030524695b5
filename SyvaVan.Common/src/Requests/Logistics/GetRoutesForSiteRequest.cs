using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Lists routes for one site; SiteLocationId is nullable, so it may be left unset.
    /// </summary>
    public sealed class GetRoutesForSiteRequest : GetEntityListRequest
    {
        /// <summary>
        /// Id for the site location
        /// </summary>
        public Guid? SiteLocationId { get; set; }
    }
}
