/*
 * A WPF view that MEF exports under the contract name StockAreaLocationAddEditView. The set-only
 * imported view model becomes the DataContext, so the view model can be read back only through
 * DataContext.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockAreaLocationAddEditView")]
    public partial class StockAreaLocationAddEditView
    {
        public StockAreaLocationAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockAreaLocationAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
