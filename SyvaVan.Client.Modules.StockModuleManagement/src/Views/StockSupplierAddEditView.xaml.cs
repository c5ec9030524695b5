/*
 * A WPF view that MEF exports under the contract name StockSupplierAddEditView. The set-only
 * imported view model is kept only as DataContext, which the markup's bindings use.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockSupplierAddEditView")]
    public partial class StockSupplierAddEditView
    {
        public StockSupplierAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockSupplierAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
