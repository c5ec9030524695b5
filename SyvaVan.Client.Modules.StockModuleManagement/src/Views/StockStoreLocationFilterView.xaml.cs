/*
 * A WPF view that MEF exports under the contract name StockStoreLocationFilterView. The set-only
 * imported view model becomes DataContext, so the markup's bindings resolve against it.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockStoreLocationFilterView")]
    public partial class StockStoreLocationFilterView
    {
        public StockStoreLocationFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockStoreLocationFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
