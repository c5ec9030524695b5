// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.RegionManagerExtensions: navigation by
// region name and registration of a view with a region.
using System;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Regions
{
    public static class RegionManagerExtensions
    {
        /// <summary>
        /// Navigates the named region to the view the Uri names ("View" or "View?id=1"). When the
        /// region manager has no region of that name, the callback gets a false result.
        /// </summary>
        public static void RequestNavigate(this IRegionManager regionManager, string regionName, Uri source, Action<NavigationResult> navigationCallback)
        {
            if (regionManager == null)
            {
                throw new ArgumentNullException("regionManager");
            }

            if (navigationCallback == null)
            {
                throw new ArgumentNullException("navigationCallback");
            }

            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                regionManager.Regions[regionName].RequestNavigate(source, navigationCallback);
            }
            else
            {
                navigationCallback(new NavigationResult(new NavigationContext(null, source), false));
            }
        }

        /// <summary>
        /// As above, without a callback: a navigation that fails does so silently.
        /// </summary>
        public static void RequestNavigate(this IRegionManager regionManager, string regionName, Uri source)
        {
            RequestNavigate(regionManager, regionName, source, nr => { });
        }

        public static void RequestNavigate(this IRegionManager regionManager, string regionName, string source, Action<NavigationResult> navigationCallback)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            RequestNavigate(regionManager, regionName, new Uri(source, UriKind.RelativeOrAbsolute), navigationCallback);
        }

        public static void RequestNavigate(this IRegionManager regionManager, string regionName, string source)
        {
            RequestNavigate(regionManager, regionName, source, nr => { });
        }

        /// <summary>
        /// Puts a view of the type, got from the service locator, into the named region now if the
        /// region exists, and again into every region of that name added to this manager later,
        /// unless the region already holds a view of that type.
        /// </summary>
        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Type viewType)
        {
            if (regionManager == null)
            {
                throw new ArgumentNullException("regionManager");
            }

            Action<IRegion> addView = region =>
            {
                if (!region.Views.Any(v => v.GetType() == viewType))
                {
                    region.Add(ServiceLocator.Current.GetInstance(viewType));
                }
            };

            regionManager.Regions.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (IRegion region in e.NewItems)
                    {
                        if (region.Name == regionName)
                        {
                            addView(region);
                        }
                    }
                }
            };

            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                addView(regionManager.Regions[regionName]);
            }

            return regionManager;
        }
    }
}
