// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.RegionMemberLifetimeAttribute.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// On a view or view model class: with KeepAlive = false the view is removed from its region
    /// when it is deactivated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class RegionMemberLifetimeAttribute : Attribute
    {
        public RegionMemberLifetimeAttribute()
        {
            this.KeepAlive = true;
        }

        public bool KeepAlive { get; set; }
    }
}
