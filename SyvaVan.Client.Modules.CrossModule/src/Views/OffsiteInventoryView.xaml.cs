/*
 * A UserControl exported to MEF as "OffsiteInventoryView". It loads its XAML and binds to the
 * IOffsiteInventoryViewModel injected into ViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("OffsiteInventoryView")]
   public partial class OffsiteInventoryView : UserControl
   {
      public OffsiteInventoryView()
      {
         InitializeComponent();
      }

      [Import]
      public IOffsiteInventoryViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
