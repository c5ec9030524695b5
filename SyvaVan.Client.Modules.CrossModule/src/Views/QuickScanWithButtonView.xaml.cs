/*
 * Exports "QuickScanWithButtonView", which takes the same IQuickScanViewModel contract as
 * QuickScanView but loads its own XAML layout.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;


namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("QuickScanWithButtonView")]
   public partial class QuickScanWithButtonView : UserControl
   {
      public QuickScanWithButtonView()
      {
         InitializeComponent();
      }

      [Import]
      public IQuickScanViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
