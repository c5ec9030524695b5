/*
 * Exported under the contract name StockModuleManagementEditView for lookup by name; the imported
 * view model becomes DataContext through a write-only property.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("StockModuleManagementEditView")]
  public partial class StockModuleManagementEditView : UserControl
  {
    [Import]
    public IStockModuleManagementEditViewModel ViewModel
    {
      set { DataContext = value; }
    }
    public StockModuleManagementEditView()
    {
      InitializeComponent();
    }    
  }
}
