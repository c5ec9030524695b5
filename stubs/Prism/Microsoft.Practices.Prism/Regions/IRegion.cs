// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.IRegion.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegion
    {
        string Name { get; set; }

        /// <summary>
        /// Every view of the region, ordered by ViewSortHint.
        /// </summary>
        IViewsCollection Views { get; }

        /// <summary>
        /// The views of the region that are active (shown).
        /// </summary>
        IViewsCollection ActiveViews { get; }

        /// <summary>
        /// Any object the region's views share, e.g. data handed to a popup view.
        /// </summary>
        object Context { get; set; }

        /// <summary>
        /// The region manager whose Regions hold this region; set by the collection.
        /// </summary>
        IRegionManager RegionManager { get; set; }

        IRegionNavigationService NavigationService { get; }

        void Add(object view);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);

        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback);
    }
}
