// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.Region: a named place that holds
// views, some of them active (shown), and navigates between them.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Keeps all views and the active ones in two lists, each exposed through a ViewsCollection
    /// that is told of every change; Activate, Deactivate and Remove set IsActive themselves, and
    /// Deactivate applies the keep-alive rule.
    /// </summary>
    public class Region : IRegion
    {
        private readonly List<object> views = new List<object>();
        private readonly List<object> activeViews = new List<object>();
        private readonly ViewsCollection viewsCollection;
        private readonly ViewsCollection activeViewsCollection;

        public Region()
        {
            this.viewsCollection = new ViewsCollection(this.views);
            this.activeViewsCollection = new ViewsCollection(this.activeViews);
            this.NavigationService = new RegionNavigationService(this);
        }

        public string Name { get; set; }

        public IViewsCollection Views
        {
            get { return this.viewsCollection; }
        }

        public virtual IViewsCollection ActiveViews
        {
            get { return this.activeViewsCollection; }
        }

        public object Context { get; set; }

        public IRegionManager RegionManager { get; set; }

        public IRegionNavigationService NavigationService { get; private set; }

        /// <summary>
        /// Adds the view, inactive. A view can be in the region only once.
        /// </summary>
        public virtual void Add(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (this.views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in the region.");
            }

            this.views.Add(view);
            this.viewsCollection.OnChanged();
        }

        public virtual void Remove(object view)
        {
            this.ThrowIfNotInRegion(view);

            if (this.activeViews.Remove(view))
            {
                this.activeViewsCollection.OnChanged();
                ViewAndDataContext.SetIsActive(view, false);
            }

            this.views.Remove(view);
            this.viewsCollection.OnChanged();
        }

        public virtual void Activate(object view)
        {
            this.ThrowIfNotInRegion(view);

            if (!this.activeViews.Contains(view))
            {
                this.activeViews.Add(view);
                this.activeViewsCollection.OnChanged();
                ViewAndDataContext.SetIsActive(view, true);
            }
        }

        /// <summary>
        /// Deactivates the view; a view whose RegionMemberLifetime KeepAlive is false (on the view
        /// or its view model) is then removed from the region.
        /// </summary>
        public virtual void Deactivate(object view)
        {
            this.ThrowIfNotInRegion(view);

            if (this.activeViews.Remove(view))
            {
                this.activeViewsCollection.OnChanged();
                ViewAndDataContext.SetIsActive(view, false);

                // Here the region itself removes a view that is not kept alive; in Prism 4.1 a
                // RegionMemberLifetime behaviour does this, so a bare Prism Region keeps the view.
                if (!ViewAndDataContext.ShouldKeepAlive(view) && this.views.Contains(view))
                {
                    this.Remove(view);
                }
            }
        }

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            this.NavigationService.RequestNavigate(target, navigationCallback);
        }

        private void ThrowIfNotInRegion(object view)
        {
            if (!this.views.Contains(view))
            {
                throw new ArgumentException("The region does not contain the view.", "view");
            }
        }
    }
}
