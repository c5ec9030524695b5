/*
 * Exports the class TrolleyResetSearchView under the contract "TrolleyResetSearchView" and makes
 * the imported ITrolleyResetSearchViewModel its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("TrolleyResetSearchView")]
   public partial class TrolleyResetSearchView : UserControl
   {
      public TrolleyResetSearchView()
      {
         InitializeComponent();
      }

      [Import]
      public ITrolleyResetSearchViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
