using System.Windows;
using System.Windows.Media;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    /// <summary>
    /// Walks up the visual tree from an element (InventoryDetailView asks which grid a dragged row
    /// belongs to).
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The nearest visual ancestor of type T, or null when there is none.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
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
