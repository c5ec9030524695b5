// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.IRegionNavigationService.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionNavigationService
    {
        /// <summary>
        /// The region this service navigates.
        /// </summary>
        IRegion Region { get; }

        IRegionNavigationJournal Journal { get; }

        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback);
    }
}
