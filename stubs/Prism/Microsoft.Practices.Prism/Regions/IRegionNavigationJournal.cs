// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.IRegionNavigationJournal and
// RegionNavigationJournalEntry.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// The navigation history of one region.
    /// </summary>
    public interface IRegionNavigationJournal
    {
        /// <summary>
        /// The entry of the view shown last; null before any navigation and after Clear.
        /// </summary>
        RegionNavigationJournalEntry CurrentEntry { get; }

        bool CanGoBack { get; }

        /// <summary>
        /// Navigates the region back to the entry before the current one.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Forgets the whole history, so GoBack can no longer return to an earlier view.
        /// </summary>
        void Clear();
    }

    public class RegionNavigationJournalEntry
    {
        public Uri Uri { get; set; }
    }
}
