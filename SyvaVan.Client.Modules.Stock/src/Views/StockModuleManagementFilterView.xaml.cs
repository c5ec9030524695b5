/*
 * Exported under the contract name StockModuleManagementFilterView for lookup by name; the
 * imported view model becomes DataContext through a write-only property.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("StockModuleManagementFilterView")]
  public partial class StockModuleManagementFilterView : UserControl
  {
    [Import]
    public IStockModuleManagementFilterViewModel ViewModel
    {
      set { DataContext = value; }
    }
    public StockModuleManagementFilterView()
    {
      InitializeComponent();
    }    
  }
}
