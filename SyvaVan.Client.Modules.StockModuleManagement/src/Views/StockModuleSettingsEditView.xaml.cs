/*
 * A WPF view that MEF exports under the contract name StockModuleSettingsEditView. The set-only
 * imported view model becomes DataContext, so the markup's bindings resolve against it.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;

    [Export("StockModuleSettingsEditView")]
    public partial class StockModuleSettingsEditView
    {
        public StockModuleSettingsEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IStockModuleSettingsEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
