/*
 * Provides the control exported as "PackItemHeaderAssignedPackView", which binds to an imported
 * view model and keeps it informed of the grid's selection. The grid's multi-row SelectedItems is
 * a plain read-only property, not a dependency property, so it cannot be bound. Instead, the
 * selection-changed handler passes the list to the view model on every change.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

using DataGrid = System.Windows.Controls.DataGrid;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("PackItemHeaderAssignedPackView")]
    public partial class PackItemHeaderAssignedPackView : UserControl
    {
        public PackItemHeaderAssignedPackView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackItemHeaderAssignedPackViewModel ViewModel
        {
            // Casts DataContext back to the interface, so it throws if something else replaces the
            // DataContext with an object of another type.
            get { return ((IPackItemHeaderAssignedPackViewModel)DataContext); }
            set { DataContext = value; }
        }

        /// <summary>
        /// Runs on every selection change, including when rows are cleared, so the view model
        /// always receives the grid's current SelectedItems list, possibly empty.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList SelectedItems = ResultGrid.SelectedItems;
            ViewModel.SetSelectedResults((IEnumerable)SelectedItems);
        }
    }
}
