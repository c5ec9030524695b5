/*
 * Exported under the contract name StockEditReceiveStockView for lookup by name; the imported view
 * model becomes DataContext through a write-only property.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("StockEditReceiveStockView")]
  public partial class StockEditReceiveStockView : UserControl
  {
    [Import]
    public IStockEditReceiveStockViewModel ViewModel
    {
      set { DataContext = value; }
    }
    public StockEditReceiveStockView()
    {
      InitializeComponent();
    }
  }
}
