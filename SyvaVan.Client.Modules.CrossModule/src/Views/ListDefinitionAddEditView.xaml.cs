/*
 * Exports a UserControl under the name "ListDefinitionAddEditView". The control loads its XAML in
 * the constructor and takes the imported IListDefinitionAddEditViewModel as DataContext once MEF
 * satisfies the import.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("ListDefinitionAddEditView")]
   public partial class ListDefinitionAddEditView : UserControl
   {
      public ListDefinitionAddEditView()
      {
         InitializeComponent();
      }

      [Import]
      public IListDefinitionAddEditViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
