using System.Windows;
using System.Windows.Media;

namespace SyvaVan.Client.Infrastructure.Util
{
    /// <summary>
    /// Walks the visual tree of an element (DisplayOrderView asks which grid a dragged row belongs
    /// to).
    /// </summary>
    public static class UIElementHelper
    {
        /// <summary>
        /// The nearest visual ancestor of type T, or null when there is none.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }
    }
}
