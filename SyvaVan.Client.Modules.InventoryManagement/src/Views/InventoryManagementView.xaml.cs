/*
 * Code-behind for the inventory search screen: MEF sets the view model as DataContext, and each
 * selection change in resultsGrid hands the grid's SelectedItems list to SetSelectedResults, so
 * the view model tracks the current multi-row selection.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    /// <summary>
    /// Interaction logic for InventoryManagementView.xaml
    /// </summary>
    [Export("InventoryManagementView")]
    public partial class InventoryManagementView : UserControl
    {
        [Import]
        public IInventoryManagementViewModel ViewModel
        {
            // Reads back the DataContext, so it returns null if the DataContext holds something
            // that is not an IInventoryManagementViewModel.
            get
            {
                return this.DataContext as IInventoryManagementViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public InventoryManagementView()
        {
            
            InitializeComponent();
            
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // update the back end ViewModel with the selected item
            IList items = resultsGrid.SelectedItems;

            this.ViewModel.SetSelectedResults(items);
        }
    }
}
