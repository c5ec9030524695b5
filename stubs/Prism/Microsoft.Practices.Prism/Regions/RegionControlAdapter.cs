// Replacement for Prism 4.1's region adapters (ContentControlRegionAdapter, ItemsControlRegionAdapter)
// and the behaviours that register a control's region with the region manager above it. WPF only:
// reached solely through the RegionManager.RegionName attached property.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Practices.Prism.Regions
{
    internal static class RegionControlAdapter
    {
        private static readonly DependencyProperty RegionProperty =
            DependencyProperty.RegisterAttached("Region", typeof(IRegion), typeof(RegionControlAdapter), null);

        /// <summary>
        /// Makes a region for the control: a ContentControl shows the single active view as its
        /// Content (the first view added is activated when none is active), an ItemsControl shows
        /// all the views as its items. The region joins the region manager of the nearest element
        /// above the control (now, at RegionManager.UpdateRegions, or when the control is loaded)
        /// and leaves it when the control is unloaded.
        /// </summary>
        public static void Attach(DependencyObject target, string regionName)
        {
            var element = target as FrameworkElement;
            if (element == null || string.IsNullOrEmpty(regionName))
            {
                return;
            }

            var region = CreateRegion(element);
            region.Name = regionName;
            element.SetValue(RegionProperty, region);

            element.Loaded += (sender, e) => Register(element, region);
            element.Unloaded += (sender, e) => Unregister(region);
            Register(element, region);
            if (region.RegionManager == null)
            {
                RegionManager.AddPendingRegionTarget(element);
            }
        }

        /// <summary>
        /// Registers the regions of the controls in the list that can now find a region manager;
        /// those registered and those whose control is gone leave the list.
        /// </summary>
        public static void RegisterPendingRegions(List<WeakReference> regionTargets)
        {
            foreach (var reference in regionTargets.ToArray())
            {
                var element = reference.Target as FrameworkElement;
                var region = element == null ? null : (IRegion)element.GetValue(RegionProperty);
                if (region != null && region.RegionManager == null)
                {
                    Register(element, region);
                }

                if (region == null || region.RegionManager != null)
                {
                    regionTargets.Remove(reference);
                }
            }
        }

        private static IRegion CreateRegion(FrameworkElement element)
        {
            var contentControl = element as ContentControl;
            if (contentControl != null)
            {
                var region = new SingleActiveRegion();
                region.ActiveViews.CollectionChanged += (sender, e) => contentControl.Content = region.ActiveViews.FirstOrDefault();
                region.Views.CollectionChanged += (sender, e) =>
                {
                    if (!region.ActiveViews.Any() && region.Views.Any())
                    {
                        region.Activate(region.Views.First());
                    }
                };
                return region;
            }

            var itemsControl = element as ItemsControl;
            if (itemsControl != null)
            {
                var region = new AllActiveRegion();
                itemsControl.ItemsSource = region.Views;
                return region;
            }

            throw new InvalidOperationException(string.Format("A region cannot be made on a {0}; use a ContentControl or an ItemsControl.", element.GetType().Name));
        }

        /// <summary>
        /// A region of the same name already there (from a control not yet unloaded) gives way.
        /// </summary>
        private static void Register(FrameworkElement element, IRegion region)
        {
            if (region.RegionManager != null)
            {
                return;
            }

            var regionManager = FindRegionManager(element);
            if (regionManager == null)
            {
                return;
            }

            if (regionManager.Regions.ContainsRegionWithName(region.Name))
            {
                regionManager.Regions.Remove(region.Name);
            }

            regionManager.Regions.Add(region);
        }

        private static void Unregister(IRegion region)
        {
            var regionManager = region.RegionManager;
            if (regionManager != null && regionManager.Regions.ContainsRegionWithName(region.Name) && regionManager.Regions[region.Name] == region)
            {
                regionManager.Regions.Remove(region.Name);
            }
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            for (var current = element; current != null; current = GetParent(current))
            {
                var regionManager = RegionManager.GetRegionManager(current);
                if (regionManager != null)
                {
                    return regionManager;
                }
            }

            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            var parent = LogicalTreeHelper.GetParent(element);
            if (parent == null && element is Visual)
            {
                parent = VisualTreeHelper.GetParent(element);
            }

            return parent;
        }
    }
}
