/*
 * The view exported as StockUpdateQuantityView. It binds to the imported
 * IStockUpdateQuantityViewModel and passes the grid's selected rows to it whenever the selection
 * changes.
 */
using System.Collections;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("StockUpdateQuantityView")]
    public partial class StockUpdateQuantityView : UserControl
    {

        public StockUpdateQuantityView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockUpdateQuantityViewModel ViewModel
        {
            // Reads the view model back from DataContext so the selection handler can reach it.
            get { return (IStockUpdateQuantityViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sends the full SelectedItems list on every change, so a multi-row selection reaches
            // the view model as a whole.
            IList selectedResults = dataGrid.SelectedItems;
            ViewModel.SetSelectedResults(selectedResults);
        }

    }
}
