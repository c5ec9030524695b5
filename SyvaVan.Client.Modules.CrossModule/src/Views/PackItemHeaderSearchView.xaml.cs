/*
 * An exported UserControl with a search results grid. Its selection handler forwards the selected
 * rows to the IPackItemHeaderSearchViewModel held in DataContext.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;


namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("PackItemHeaderSearchView")]
   public partial class PackItemHeaderSearchView : UserControl
   {
      public PackItemHeaderSearchView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Reads SearchResultGrid rather than e, so the model always receives the whole current
      /// multi-selection, including after a deselection.
      /// </summary>
      private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         IList selectedItems = SearchResultGrid.SelectedItems;

         ViewModel.SetSelectedResults(selectedItems);
      }

      [Import]
      public IPackItemHeaderSearchViewModel ViewModel
      {
         // Casting DataContext returns null until MEF sets the import, so SetSelectedResults above
         // depends on that having happened.
         get
         {
            return (IPackItemHeaderSearchViewModel)DataContext;
         }

         set { DataContext = value; }
      }
   }
}
