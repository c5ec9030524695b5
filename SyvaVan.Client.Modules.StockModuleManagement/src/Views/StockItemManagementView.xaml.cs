/*
 * A WPF view that MEF exports under the contract name StockItemManagementView. Its imported view
 * model lives in DataContext, and each change of grid selection is forwarded to that view model.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockItemManagementView")]
    public partial class StockItemManagementView
    {
        public StockItemManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockItemManagementViewModel ViewModel
        {
            // The cast returns null if DataContext is unset and throws if it holds another type.
            get { return (IStockItemManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItems holds every row selected right now, so the view model receives the
            // whole selection each time, not just the rows added or removed in e.
            System.Collections.IList SelectedResults = this.resultsGrid.SelectedItems;
            // The import must already have set DataContext. A null view model here would throw on
            // the first selection change.
            this.ViewModel.SetSelectedResults(SelectedResults);
        }
    }
}
