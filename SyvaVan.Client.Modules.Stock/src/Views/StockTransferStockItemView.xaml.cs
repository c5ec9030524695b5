/*
 * Exported under the contract name StockTransferStockItemView for lookup by name; the imported
 * view model becomes DataContext through a write-only property.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("StockTransferStockItemView")]
  public partial class StockTransferStockItemView : UserControl
  {
    [Import]
    public IStockTransferStockItemViewModel ViewModel
    {
      set { DataContext = value; }
    }

    public StockTransferStockItemView()
    {
      InitializeComponent();
    }
  }
}
