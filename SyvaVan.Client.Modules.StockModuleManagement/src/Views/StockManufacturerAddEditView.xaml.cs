/*
 * A WPF view that MEF exports under the contract name StockManufacturerAddEditView. The set-only
 * imported view model becomes DataContext, which is the only place the view keeps it.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockManufacturerAddEditView")]
    public partial class StockManufacturerAddEditView
    {
        public StockManufacturerAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockManufacturerAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
