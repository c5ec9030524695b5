/*
 * Hosts the stock video management screen: MEF injects its view model as DataContext, and results
 * grid selection changes are forwarded to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for StockVideoManagementView.xaml
    /// </summary>
    [Export("StockVideoManagementView")]
    public partial class StockVideoManagementView : UserControl
    {
        public StockVideoManagementView()
        {
            InitializeComponent();
        }
        [Import]
        public IStockVideoManagementViewModel ViewModel
        {
            // Reads DataContext back, so DataContext must stay of this type.
            get { return (IStockVideoManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var result = resultsGrid.SelectedItems;
            // Passes the full current selection, not just the change in e.
            ViewModel.SetSelectedResults(result);
        }
    }
}
