// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.RegionNavigationService (with its
// content loader): shows the view a Uri names in the region, creating it when needed.
using System;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Regions
{
    public class RegionNavigationService : IRegionNavigationService
    {
        private readonly RegionNavigationJournal journal;

        public RegionNavigationService(IRegion region)
        {
            this.Region = region;
            this.journal = new RegionNavigationJournal(this);
        }

        public IRegion Region { get; private set; }

        public IRegionNavigationJournal Journal
        {
            get { return this.journal; }
        }

        /// <summary>
        /// Tells the active views (and their view models) OnNavigatedFrom; takes the view named by
        /// the Uri's path from the region's views whose class has that name and that accept to be
        /// the target (IsNavigationTarget), or else gets a new one from the service locator under
        /// that name (the MEF export contract) and adds it; activates it, records the Uri in the
        /// journal, tells the view (and its view model) OnNavigatedTo, then calls back with true.
        /// Any failure is handed to the callback with false and the exception.
        /// </summary>
        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (navigationCallback == null)
            {
                throw new ArgumentNullException("navigationCallback");
            }

            var navigationContext = new NavigationContext(this, target);
            try
            {
                foreach (var activeView in this.Region.ActiveViews.ToArray())
                {
                    ViewAndDataContext.InvokeOnNavigationAware(activeView, n => n.OnNavigatedFrom(navigationContext));
                }

                var view = this.LoadContent(navigationContext);
                this.Region.Activate(view);
                this.journal.RecordNavigation(new RegionNavigationJournalEntry { Uri = target });
                ViewAndDataContext.InvokeOnNavigationAware(view, n => n.OnNavigatedTo(navigationContext));
            }
            catch (Exception e)
            {
                navigationCallback(new NavigationResult(navigationContext, e));
                return;
            }

            navigationCallback(new NavigationResult(navigationContext, true));
        }

        private object LoadContent(NavigationContext navigationContext)
        {
            var contract = NavigationContext.GetPath(navigationContext.Uri);

            var view = this.Region.Views
                .Where(v => v.GetType().Name == contract || v.GetType().FullName == contract)
                .FirstOrDefault(v => ViewAndDataContext.IsNavigationTarget(v, navigationContext));
            if (view != null)
            {
                return view;
            }

            view = ServiceLocator.Current.GetInstance<object>(contract);
            if (!this.Region.Views.Contains(view))
            {
                this.Region.Add(view);
            }

            return view;
        }
    }
}
