/*
 * Provides the "ListDefinitionManagementView" MEF export. This UserControl's only code loads its
 * XAML and assigns the injected IListDefinitionManagementViewModel to DataContext, so bindings
 * target that model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("ListDefinitionManagementView")]
   public partial class ListDefinitionManagementView : UserControl
   {
      public ListDefinitionManagementView()
      {
         InitializeComponent();
      }

      [Import]
      public IListDefinitionManagementViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
