/*
 * Exports a UserControl as "NonConformanceMultiAddView" and binds it to an injected
 * INonConformanceAddViewModel through DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("NonConformanceMultiAddView")]
   public partial class NonConformanceMultiAddView : UserControl
   {
      public NonConformanceMultiAddView()
      {
         InitializeComponent();
         // This call has to come after InitializeComponent, because the named tabDetails field is
         // assigned only while the XAML loads.
         tabDetails.FixTabItemSizes();
      }

      [Import]
      public INonConformanceAddViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
