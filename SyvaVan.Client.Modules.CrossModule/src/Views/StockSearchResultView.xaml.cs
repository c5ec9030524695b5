/*
 * An exported UserControl, "StockSearchResultView", that shows stock search results in a grid and
 * reports the current selection to the IStockSearchResultViewModel held in DataContext.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;


namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("StockSearchResultView")]
   public partial class StockSearchResultView : UserControl
   {
      public StockSearchResultView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Forwards SearchResultGrid's full SelectedItems list, so the model sees every selected row,
      /// or an empty list once the selection is cleared.
      /// </summary>
      private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         IList selectedItems = SearchResultGrid.SelectedItems;

         ViewModel.SetSelectedResults(selectedItems);
      }

      [Import]
      public IStockSearchResultViewModel ViewModel
      {
         get
         {
            return (IStockSearchResultViewModel)DataContext;
         }

         set { DataContext = value; }
      }
   }
}
