/*
 * A WPF view that MEF exports under the contract name StockStoreLocationAddEditView. The set-only
 * imported view model becomes DataContext, so the markup's bindings resolve against it.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockStoreLocationAddEditView")]
    public partial class StockStoreLocationAddEditView
    {
        public StockStoreLocationAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockStoreLocationAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
