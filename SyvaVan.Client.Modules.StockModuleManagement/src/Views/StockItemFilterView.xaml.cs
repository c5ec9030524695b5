/*
 * A WPF view that MEF exports under the contract name StockItemFilterView. The imported view model
 * is stored only as DataContext, so the markup's bindings resolve against it.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockItemFilterView")]
    public partial class StockItemFilterView
    {
        public StockItemFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockItemFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
