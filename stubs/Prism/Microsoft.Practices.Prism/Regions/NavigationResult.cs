// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.NavigationResult.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// What a navigation request's callback is given: true when the target view was shown, false
    /// when it was not (the region is missing or the navigation failed, then Error says why).
    /// </summary>
    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            this.Context = context;
            this.Result = result;
        }

        public NavigationResult(NavigationContext context, Exception error)
        {
            this.Context = context;
            this.Error = error;
            this.Result = false;
        }

        public NavigationContext Context { get; private set; }

        public bool? Result { get; private set; }

        public Exception Error { get; private set; }
    }
}
