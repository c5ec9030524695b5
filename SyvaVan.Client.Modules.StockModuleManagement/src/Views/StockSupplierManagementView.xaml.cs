/*
 * A WPF view that MEF exports under the contract name StockSupplierManagementView. The imported
 * view model is held as DataContext, and every change of grid selection is reported to it.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockSupplierManagementView")]
    public partial class StockSupplierManagementView
    {
        public StockSupplierManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockSupplierManagementViewModel ViewModel
        {
            // The cast returns null before the import and throws if DataContext holds a different
            // type.
            get { return (IStockSupplierManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItems covers all rows selected now, so the view model always sees the
            // complete multi-selection rather than just the change.
            System.Collections.IList SelectedResults = this.resultsGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(SelectedResults);
        }
    }
}
