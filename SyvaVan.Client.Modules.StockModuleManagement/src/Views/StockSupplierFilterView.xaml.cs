/*
 * A WPF view that MEF exports under the contract name StockSupplierFilterView. The set-only
 * imported view model is kept only as DataContext, which the markup's bindings use.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockSupplierFilterView")]
    public partial class StockSupplierFilterView
    {
        public StockSupplierFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockSupplierFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
