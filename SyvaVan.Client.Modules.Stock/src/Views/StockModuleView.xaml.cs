/*
 * Stock results view exported by name with a non-shared creation policy, so each import gets its
 * own instance and its own imported view model as DataContext.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  /// <summary>
  /// Interaction logic for StockModuleView.xaml
  /// </summary>
  [Export("StockModuleView")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public partial class StockModuleView : UserControl
  {
    [Import]
    public IStockModuleViewModel ViewModel
    {
      get { return (IStockModuleViewModel)DataContext; }
      set { DataContext = value; }
    }

    /// <summary>
    /// On every selection change, hands the view model the grid's current SelectedItems; the
    /// getter's cast means DataContext must still hold an IStockModuleViewModel.
    /// </summary>
    private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      System.Collections.IList selectedItems = this.resultsGrid.SelectedItems as System.Collections.IList;
      this.ViewModel.SetSelectedResults(selectedItems);
    }

    public StockModuleView()
    {
      InitializeComponent();
    }
  }
}
