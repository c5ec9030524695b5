/*
 * A WPF view that MEF exports under the contract name StockManufacturerManagementView. The
 * imported view model is stored as DataContext and read back through the typed getter when the
 * results grid's selection changes.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockManufacturerManagementView")]
    public partial class StockManufacturerManagementView
    {
        public StockManufacturerManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockManufacturerManagementViewModel ViewModel
        {
            // The getter casts DataContext back to the interface. It yields null before the import
            // and throws if something else replaced DataContext.
            get { return (IStockManufacturerManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The full current selection is sent, not the delta in e. For example, with three rows
            // selected, all three reach the view model.
            System.Collections.IList SelectedResults = this.resultsGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(SelectedResults);
        }
    }
}
