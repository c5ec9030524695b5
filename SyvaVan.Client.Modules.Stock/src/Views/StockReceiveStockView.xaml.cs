/*
 * Exported under the contract name StockReceiveStockView so navigation by that name resolves it;
 * MEF assigns the imported view model to DataContext through a write-only property.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  /// <summary>
  /// Interaction logic for StockReceiveStockView.xaml
  /// </summary>
  [Export("StockReceiveStockView")]
  public partial class StockReceiveStockView : UserControl
  {
    [Import]
    public IStockReceiveStockViewModel ViewModel
    {
      set {                DataContext = value;            }
    }
    public StockReceiveStockView()
    {
      InitializeComponent();
    }    
  }
}
