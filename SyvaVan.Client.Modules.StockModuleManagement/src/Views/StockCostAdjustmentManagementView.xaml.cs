/*
 * A WPF view that MEF exports under the contract name StockCostAdjustmentManagementView. MEF
 * injects the view model, which is held only as DataContext.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockCostAdjustmentManagementView")]
    public partial class StockCostAdjustmentManagementView
    {
        public StockCostAdjustmentManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockCostAdjustmentManagementViewModel ViewModel
        {
            // The explicit cast throws if DataContext has been replaced with another type. It
            // returns null until the import has run.
            get { return (IStockCostAdjustmentManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
