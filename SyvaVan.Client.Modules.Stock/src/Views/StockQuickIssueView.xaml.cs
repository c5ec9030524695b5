/*
 * Exported as StockQuickIssueView, the name the location selection navigates to for a quick issue;
 * the imported view model becomes DataContext.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("StockQuickIssueView")]
  public partial class StockQuickIssueView : UserControl
  {
    [Import]
    public IStockQuickIssueViewModel ViewModel
    {
      set { DataContext = value; }
    }
    public StockQuickIssueView()
    {
      InitializeComponent();
    }
  }
}
