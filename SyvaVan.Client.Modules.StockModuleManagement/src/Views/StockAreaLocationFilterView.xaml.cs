/*
 * A WPF view that MEF exports under the contract name StockAreaLocationFilterView. Its set-only
 * imported view model is assigned to DataContext, and that is all the code-behind does beyond
 * loading the markup.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockAreaLocationFilterView")]
    public partial class StockAreaLocationFilterView
    {
        public StockAreaLocationFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockAreaLocationFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
