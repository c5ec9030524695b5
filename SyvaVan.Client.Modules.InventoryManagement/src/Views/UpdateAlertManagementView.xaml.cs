/*
 * Provides the control exported as "UpdateAlertManagementView", which binds to an imported view
 * model and forwards grid selections to it. Because the grid's SelectedItems cannot be bound, each
 * selection change pushes the current list to SetSelectedResults, keeping the view model's notion
 * of the chosen rows in step with the grid.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

using DataGrid = System.Windows.Controls.DataGrid;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("UpdateAlertManagementView")]
    public partial class UpdateAlertManagementView : UserControl
    {
        public UpdateAlertManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IUpdateAlertManagementViewModel ViewModel
        {
            // The getter assumes DataContext still holds the injected view model; any other object
            // makes the cast throw.
            get { return ((IUpdateAlertManagementViewModel)DataContext); }
            set { DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList SelectedItems = resultsGrid.SelectedItems;
            ViewModel.SetSelectedResults((IEnumerable)SelectedItems);
        }
    }
}
