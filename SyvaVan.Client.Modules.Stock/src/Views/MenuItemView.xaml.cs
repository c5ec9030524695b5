/*
 * Menu entry view for the stock module, exported through MEF with sort hint 14 for ordering; the
 * imported IMenuItemViewModel is assigned straight to DataContext for the XAML bindings.
 */
namespace SyvaVan.Client.Modules.Stock.Views
{
  using System.ComponentModel.Composition;
  using System.Windows.Controls;
  using Microsoft.Practices.Prism.Regions;
  using SyvaVan.Client.Modules.Stock.ViewModels;
  
  [Export]
  [ViewSortHint("14")]
  public partial class MenuItemView : UserControl
  {
    [Import]
    public IMenuItemViewModel ViewModel
    {
      set
      {
        DataContext = value;                
      }
    }

    public MenuItemView()
    {
      InitializeComponent();
    }    
  }
}
