/*
 * Exported under the contract name StockSelectStoreLocationView for lookup by name; the imported
 * view model becomes DataContext through a write-only property.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export("StockSelectStoreLocationView")]
  public partial class StockSelectStoreLocationView : UserControl
  {
    [Import]
    public IStockSelectStoreLocationViewModel ViewModel
    {
      set { DataContext = value; }
    }    
    public StockSelectStoreLocationView()
    {
      InitializeComponent();
    }
  }
}
