/*
 * A WPF view that MEF exports under the contract name StockStoreLocationManagementView. The
 * imported view model sits in DataContext, and the results grid's selection changes are pushed to
 * it through the typed getter.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockStoreLocationManagementView")]
    public partial class StockStoreLocationManagementView
    {
        public StockStoreLocationManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockStoreLocationManagementViewModel ViewModel
        {
            // The getter casts DataContext back to the interface. It yields null before the import
            // and throws if another object replaced DataContext.
            get { return (IStockStoreLocationManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The whole current selection is sent, not the delta in e. Deselecting one of two rows
            // therefore passes a list holding one row.
            System.Collections.IList SelectedResults = this.resultsGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(SelectedResults);
        }
    }
}
