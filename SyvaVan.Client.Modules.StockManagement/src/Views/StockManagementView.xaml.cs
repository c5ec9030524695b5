/*
 * The view exported as StockManagementView. Its DataContext is the imported
 * IStockManagementViewModel, and every change in the grid's selection is pushed to that view
 * model.
 */
using System.Collections;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
    [Export("StockManagementView")]
    public partial class StockManagementView : UserControl
    {

        public StockManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockManagementViewModel ViewModel
        {
            // Reads back through DataContext, so the selection handler talks to whichever view
            // model is bound at the time.
            get { return (IStockManagementViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the complete current selection, which may hold several rows, each time it
            // changes rather than only the difference.
            IList selectedResults = dataGrid.SelectedItems;
            ViewModel.SetSelectedResults(selectedResults);
        }
    }
}
