// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.RegionManager: the regions of the
// application by name, and the attached properties XAML uses to declare a region on a control
// (RegionName) and to give the shell its region manager (RegionManager).
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Practices.Prism.Regions
{
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), null);

        private static readonly List<WeakReference> pendingRegionTargets = new List<WeakReference>();
        private static bool updatingRegions;

        private readonly RegionCollection regions;

        public RegionManager()
        {
            this.regions = new RegionCollection(this);
        }

        public IRegionCollection Regions
        {
            get { return this.regions; }
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        /// <summary>
        /// Makes the control (a ContentControl or an ItemsControl) a region of that name; it joins
        /// the region manager of the nearest element above it once it is loaded.
        /// </summary>
        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        /// <summary>
        /// Lets the regions declared in XAML that have not yet found a region manager look for one
        /// again, so a region in a view just placed in the shell can be used before the view is
        /// loaded. Called by the bootstrapper once the shell has its region manager, and before
        /// each lookup in a region manager's Regions.
        /// </summary>
        public static void UpdateRegions()
        {
            if (pendingRegionTargets.Count == 0 || updatingRegions)
            {
                return;
            }

            updatingRegions = true;
            try
            {
                RegionControlAdapter.RegisterPendingRegions(pendingRegionTargets);
            }
            finally
            {
                updatingRegions = false;
            }
        }

        internal static void AddPendingRegionTarget(DependencyObject regionTarget)
        {
            pendingRegionTargets.Add(new WeakReference(regionTarget));
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RegionControlAdapter.Attach(d, (string)e.NewValue);
        }
    }
}
