/*
 * Exports "QuickScanView", a UserControl whose XAML binds to the IQuickScanViewModel that MEF
 * imports into DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;


namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("QuickScanView")]
   public partial class QuickScanView : UserControl
   {
      public QuickScanView()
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
