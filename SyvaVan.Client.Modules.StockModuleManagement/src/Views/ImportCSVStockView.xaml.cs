/*
 * A WPF view that MEF exports under the contract name ImportCSVStockView. MEF supplies its view
 * model, and the setter installs it as the DataContext that the markup binds against.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("ImportCSVStockView")]
    public partial class ImportCSVStockView
    {
        public ImportCSVStockView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IImportCSVStockViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
