/*
 * MEF export "OffsiteInventoryFilterView": a UserControl that loads its XAML and uses the imported
 * IOffsiteInventoryFilterViewModel as DataContext for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("OffsiteInventoryFilterView")]
   public partial class OffsiteInventoryFilterView : UserControl
   {
      public OffsiteInventoryFilterView()
      {
         InitializeComponent();
      }

      [Import]
      public IOffsiteInventoryFilterViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
