// Replacement for the part of Prism 4.1's region behaviours (navigation, RegionMemberLifetime) that
// looks at a view and, when the view is a FrameworkElement, at its DataContext (the view model).
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Microsoft.Practices.Prism.Regions
{
    internal static class ViewAndDataContext
    {
        /// <summary>
        /// False when the view or its view model is INavigationAware and says it is not the target.
        /// </summary>
        public static bool IsNavigationTarget(object view, NavigationContext navigationContext)
        {
            var navigationAware = view as INavigationAware;
            if (navigationAware != null && !navigationAware.IsNavigationTarget(navigationContext))
            {
                return false;
            }

            navigationAware = GetDataContext(view) as INavigationAware;
            return navigationAware == null || navigationAware.IsNavigationTarget(navigationContext);
        }

        /// <summary>
        /// Calls the action on the view, then on its view model, where they are INavigationAware.
        /// </summary>
        public static void InvokeOnNavigationAware(object view, Action<INavigationAware> action)
        {
            var navigationAware = view as INavigationAware;
            if (navigationAware != null)
            {
                action(navigationAware);
            }

            navigationAware = GetDataContext(view) as INavigationAware;
            if (navigationAware != null)
            {
                action(navigationAware);
            }
        }

        /// <summary>
        /// IRegionMemberLifetime of the view, then of its view model, then the
        /// RegionMemberLifetime attribute of the view's class, then of the view model's class;
        /// true when none says.
        /// </summary>
        public static bool ShouldKeepAlive(object view)
        {
            var dataContext = GetDataContext(view);

            var lifetime = view as IRegionMemberLifetime ?? dataContext as IRegionMemberLifetime;
            if (lifetime != null)
            {
                return lifetime.KeepAlive;
            }

            var attribute = GetLifetimeAttribute(view) ?? GetLifetimeAttribute(dataContext);
            return attribute == null || attribute.KeepAlive;
        }

        /// <summary>
        /// Sets IsActive on the view, then on its view model, where they are IActiveAware.
        /// </summary>
        public static void SetIsActive(object view, bool isActive)
        {
            var activeAware = view as IActiveAware;
            if (activeAware != null)
            {
                activeAware.IsActive = isActive;
            }

            activeAware = GetDataContext(view) as IActiveAware;
            if (activeAware != null)
            {
                activeAware.IsActive = isActive;
            }
        }

        private static RegionMemberLifetimeAttribute GetLifetimeAttribute(object item)
        {
            return item == null ? null : (RegionMemberLifetimeAttribute)Attribute.GetCustomAttribute(item.GetType(), typeof(RegionMemberLifetimeAttribute), true);
        }

        /// <summary>
        /// The DataContext of a FrameworkElement view (other than the view itself); null for any
        /// other object. The class is recognised by name, so a plain object never loads WPF.
        /// </summary>
        private static object GetDataContext(object view)
        {
            if (view == null)
            {
                return null;
            }

            for (var type = view.GetType(); type != null; type = type.BaseType)
            {
                if (type.FullName == "System.Windows.FrameworkElement")
                {
                    var dataContext = GetFrameworkElementDataContext(view);
                    return ReferenceEquals(dataContext, view) ? null : dataContext;
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object GetFrameworkElementDataContext(object view)
        {
            return ((FrameworkElement)view).DataContext;
        }
    }
}
