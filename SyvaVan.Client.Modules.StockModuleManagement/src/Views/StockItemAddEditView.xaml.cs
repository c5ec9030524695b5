/*
 * A WPF view that MEF exports under the contract name StockItemAddEditView. The imported view
 * model is stored only as DataContext, so the markup's bindings resolve against it.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockItemAddEditView")]
    public partial class StockItemAddEditView
    {
        public StockItemAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockItemAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
