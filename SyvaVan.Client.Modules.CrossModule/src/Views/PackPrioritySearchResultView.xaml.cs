/*
 * A UserControl exported as "PackPrioritySearchResultView". It shows a results grid and reports
 * the grid's selection to the IPackPrioritySearchResultViewModel kept in DataContext.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;


namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("PackPrioritySearchResultView")]
   public partial class PackPrioritySearchResultView : UserControl
   {
      public PackPrioritySearchResultView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Sends SearchResultGrid's entire SelectedItems list, so selecting three rows and then
      /// removing one passes the remaining two, not the removed row.
      /// </summary>
      private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         IList selectedItems = SearchResultGrid.SelectedItems;

         ViewModel.SetSelectedResults(selectedItems);
      }

      [Import]
      public IPackPrioritySearchResultViewModel ViewModel
      {
         // Gives back the model by casting DataContext; this is null before composition sets it.
         get
         {
            return (IPackPrioritySearchResultViewModel)DataContext;
         }

         set { DataContext = value; }
      }
   }
}
