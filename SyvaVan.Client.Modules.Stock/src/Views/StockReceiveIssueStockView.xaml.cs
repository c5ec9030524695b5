/*
 * Exported under the contract name StockReceiveIssueStockView for lookup by name; the imported
 * view model becomes DataContext through a write-only property.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("StockReceiveIssueStockView")]
  public partial class StockReceiveIssueStockView : UserControl
  {
    [Import]
    public IStockReceiveIssueStockViewModel ViewModel
    {
      set { DataContext = value; }
    }
    
    public StockReceiveIssueStockView()
    {
      InitializeComponent();
    }
  }
}
