// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.RegionNavigationJournal.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    public class RegionNavigationJournal : IRegionNavigationJournal
    {
        private readonly Stack<RegionNavigationJournalEntry> backStack = new Stack<RegionNavigationJournalEntry>();
        private readonly IRegionNavigationService navigationTarget;
        private bool isNavigatingInternal;

        public RegionNavigationJournal(IRegionNavigationService navigationTarget)
        {
            this.navigationTarget = navigationTarget;
        }

        public RegionNavigationJournalEntry CurrentEntry { get; private set; }

        public bool CanGoBack
        {
            get { return this.backStack.Count > 0; }
        }

        /// <summary>
        /// Does nothing when there is no earlier entry; the history moves back only when the
        /// navigation succeeds.
        /// </summary>
        public void GoBack()
        {
            if (!this.CanGoBack)
            {
                return;
            }

            var entry = this.backStack.Peek();
            this.isNavigatingInternal = true;
            this.navigationTarget.RequestNavigate(
                entry.Uri,
                result =>
                {
                    this.isNavigatingInternal = false;
                    if (result.Result == true)
                    {
                        this.backStack.Pop();
                        this.CurrentEntry = entry;
                    }
                });
        }

        public void Clear()
        {
            this.CurrentEntry = null;
            this.backStack.Clear();
        }

        /// <summary>
        /// Makes the entry current, the former current one going onto the back history; the
        /// journal's own GoBack navigation is not recorded.
        /// </summary>
        public void RecordNavigation(RegionNavigationJournalEntry entry)
        {
            if (this.isNavigatingInternal)
            {
                return;
            }

            if (this.CurrentEntry != null)
            {
                this.backStack.Push(this.CurrentEntry);
            }

            this.CurrentEntry = entry;
        }
    }
}
