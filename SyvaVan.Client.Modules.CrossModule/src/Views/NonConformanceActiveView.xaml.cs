/*
 * An exported UserControl that holds a results grid and hands the grid's selection to the view
 * model MEF injected as DataContext.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("NonConformanceActiveView")]
   public partial class NonConformanceActiveView : UserControl
   {
      public NonConformanceActiveView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Passes the grid's full SelectedItems list on each change, not the added or removed items
      /// in e.
      /// </summary>
      private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         IList selectedItems = resultsGrid.SelectedItems;

         ViewModel.SetSelectedResults(selectedItems);
      }

      [Import]
      public INonConformanceActiveViewModel ViewModel
      {
         // Casting DataContext gives null until the import runs, so the handler above needs
         // composition done first.
         get
         {
            return (INonConformanceActiveViewModel)DataContext;
         }

         set { DataContext = value; }
      }
   }
}
