/*
 * Exported under the contract name StockModuleFilterView for lookup by name; MEF sets DataContext
 * to the imported view model through a write-only property.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("StockModuleFilterView")]
  public partial class StockModuleFilterView : UserControl
  {
    [Import]
    public IStockModuleFilterViewModel ViewModel
    {
      set { DataContext = value; }
    }
    public StockModuleFilterView()
    {
      InitializeComponent();
    }    
  }
}
