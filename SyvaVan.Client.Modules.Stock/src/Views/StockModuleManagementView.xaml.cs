/*
 * Management results view exported by name; its view model arrives through a MEF import and is
 * kept as DataContext, which the getter casts back.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;   
  using SyvaVan.Client.Modules.Stock.ViewModels;
  using System.Collections;
  
  [Export("StockModuleManagementView")]
  public partial class StockModuleManagementView : UserControl
  {
    [Import]
    public IStockModuleManagementViewModel ViewModel
    {
      get { return (IStockModuleManagementViewModel)DataContext; }
      set { DataContext = value; }
    }

    /// <summary>
    /// Passes the grid's current SelectedItems list to the view model on each selection change, so
    /// a multi-row selection reaches it.
    /// </summary>
    private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      IList selectedItems = this.resultsGrid.SelectedItems;
      ViewModel.SetSelectedResults(selectedItems);
    }

    public StockModuleManagementView()
    {
      InitializeComponent();
    }
  }
}
