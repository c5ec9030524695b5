/*
 * Abstract request base that adds a site location Guid to the caller context fields.
 */
using Agatha.Common;
using System;

namespace SyvaVan.Common.Requests
{
    public abstract class GetLogoRequest : CustomRequest
    {
        public Guid SiteLocationId { get; set; }
    }
}
