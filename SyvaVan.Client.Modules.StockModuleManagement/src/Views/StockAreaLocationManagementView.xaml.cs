/*
 * Code-behind for the area/location management view; MEF supplies its view model as DataContext,
 * and the grid's selected rows go to that view model on every selection change.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockAreaLocationManagementView")]
    public partial class StockAreaLocationManagementView : UserControl
    {
        public StockAreaLocationManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockAreaLocationManagementViewModel ViewModel
        {
            get { return (IStockAreaLocationManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItems = this.resultsGrid.SelectedItems;
            // The grid's whole current selection is passed each time, not only the rows that
            // changed.
            this.ViewModel.SetSelectedResults(selectedItems);
        }
    }
}
