/*
 * Provides the control exported as "PackItemHeaderPackManagementView", which binds to an imported
 * view model and reports the grid selection to it. The grid's SelectedItems is not bindable, so
 * the handler on resultsGrid passes that list to the view model's SetSelectedResults on each
 * selection change, multi-row and empty selections included.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

using DataGrid = System.Windows.Controls.DataGrid;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("PackItemHeaderPackManagementView")]
    public partial class PackItemHeaderPackManagementView : UserControl
    {
        public PackItemHeaderPackManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackItemHeaderPackManagementViewModel ViewModel
        {
            // Reads the view model back out of DataContext; the cast fails if DataContext holds an
            // object that does not implement the interface.
            get { return ((IPackItemHeaderPackManagementViewModel)DataContext); }
            set { DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList SelectedItems = resultsGrid.SelectedItems;
            ViewModel.SetSelectedResults((IEnumerable)SelectedItems);
        }
    }
}
