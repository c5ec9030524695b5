/*
 * Shows stock results in a grid and is exported as StockGridView. It forwards the grid's multi-row
 * selection to the imported IStockManagementViewModel, which is also its DataContext.
 */
using System.Collections;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("StockGridView")]
    public partial class StockGridView : UserControl
    {
        public StockGridView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockManagementViewModel ViewModel
        {
            // Reads back through DataContext, so it returns whatever object is currently bound
            // there.
            get { return (IStockManagementViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The whole SelectedItems list is sent on every change, so the view model receives the
            // full selection, not only the rows added or removed.
            IList selectedResults = dataGrid.SelectedItems;
            ViewModel.SetSelectedResults(selectedResults);
        }
    }
}
