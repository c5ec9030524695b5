/*
 * Sealed request that adds a required site location Guid to the inherited caller context.
 */
using System;

namespace SyvaVan.Common.Requests
{
    public sealed class GetDateTimeRequest : CustomRequest
    {
        public Guid SiteLocationId { get; set; }
    }
}
