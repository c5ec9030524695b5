/*
 * Holds cache region names with matching expiry hours, and clears a whole region through the cache
 * manager taken from the container.
 */
using Agatha.Common;
using Agatha.Common.Caching;
using Agatha.Common.InversionOfControl;

namespace SyvaVan.Common.Responses
{
    public static class Caching
    {
        public const string CurrentSiteSettingsClientCacheRegion = "SiteSettingsClient";
        public const int CurrentSiteSettingsClientCacheExpiryHrs = 24;

        public const string LookupsClientCacheRegion = "LookupsClient";
        public const int LookupsClientCacheExpiryHrs = 24;

        public static void ClearCache(string region)
        {
            // The manager is resolved on each call, so the container must be set up before this
            // runs.
            ICacheManager cacheManager = IoC.Container.Resolve<ICacheManager>();
            cacheManager.Clear(region);
        }
    }
}
