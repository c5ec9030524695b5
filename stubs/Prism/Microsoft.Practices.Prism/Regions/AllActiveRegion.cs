// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.AllActiveRegion: a region whose views
// are all shown (the region of an ItemsControl).
using System;

namespace Microsoft.Practices.Prism.Regions
{
    public class AllActiveRegion : Region
    {
        public override IViewsCollection ActiveViews
        {
            get { return this.Views; }
        }

        public override void Deactivate(object view)
        {
            throw new InvalidOperationException("Views of an all-active region cannot be deactivated.");
        }
    }
}
