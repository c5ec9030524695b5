/*
 * A WPF view that MEF exports under the contract name StockCostAdjustmentAddView. The set-only
 * imported view model is assigned to DataContext, which is the only link between view and view
 * model.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockCostAdjustmentAddView")]
    public partial class StockCostAdjustmentAddView
    {
        public StockCostAdjustmentAddView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockCostAdjustmentAddViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
