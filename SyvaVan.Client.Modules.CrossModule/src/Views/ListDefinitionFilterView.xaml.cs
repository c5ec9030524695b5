/*
 * A UserControl exported to MEF as "ListDefinitionFilterView". Constructing it loads the XAML, and
 * the imported filter view model is then set as DataContext for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("ListDefinitionFilterView")]
   public partial class ListDefinitionFilterView : UserControl
   {
      public ListDefinitionFilterView()
      {
         InitializeComponent();
      }

      [Import]
      public IListDefinitionFilterViewModel ViewModel
      {
         set { DataContext = value; }
      }
   }
}
