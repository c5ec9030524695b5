// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.SingleActiveRegion: a region that shows
// one view at a time (the region of a ContentControl).
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    public class SingleActiveRegion : Region
    {
        /// <summary>
        /// Deactivates the view active before (so it is removed when it is not kept alive), then
        /// activates this one.
        /// </summary>
        public override void Activate(object view)
        {
            var currentActiveView = this.ActiveViews.FirstOrDefault();
            if (currentActiveView != null && currentActiveView != view && this.Views.Contains(currentActiveView))
            {
                this.Deactivate(currentActiveView);
            }

            base.Activate(view);
        }
    }
}
