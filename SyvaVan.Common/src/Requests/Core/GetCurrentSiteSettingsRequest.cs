using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// The client caches the response for 24 hours. Every instance must count as the same request
    /// so those cached entries get hit.
    /// </summary>
    [EnableClientResponseCaching(Region = "SiteSettingsClient", Hours = Caching.CurrentSiteSettingsClientCacheExpiryHrs)]
    public sealed class GetCurrentSiteSettingsRequest : CustomRequest
    {
        /// <summary>
        /// Returns a fixed hash so that all instances share one cache key.
        /// </summary>
        public override int GetHashCode()
        {
            return "GetCurrentSiteSettings".GetHashCode();
        }

        public override bool Equals(object obj)
        {
            //Very important because each time a request is issued a new instance is created. 
            return true;
        }
    }
}
