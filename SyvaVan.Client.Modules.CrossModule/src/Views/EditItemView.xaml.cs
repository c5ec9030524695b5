/*
 * A MEF-exported UserControl, contract "EditItemView", whose XAML bindings resolve against the
 * IEditItemViewModel that composition injects through the setter-only ViewModel property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("EditItemView")]
   public partial class EditItemView : UserControl
   {
      public EditItemView()
      {
         InitializeComponent();
      }

      [Import]
      public IEditItemViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
