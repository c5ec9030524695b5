/*
 * A WPF view that MEF exports under the contract name StockManufacturerFilterView. The set-only
 * imported view model becomes DataContext, which is the only place the view keeps it.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockManufacturerFilterView")]
    public partial class StockManufacturerFilterView
    {
        public StockManufacturerFilterView()
        {
            this.InitializeComponent();
        }
        
        [Import]
        public IStockManufacturerFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
