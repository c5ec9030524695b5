/*
 * Code-behind for the menu view that AutoclaveModule names; it is exported by type rather than by
 * a string name, and its ViewSortHint "04" sets its place when Prism sorts the views in a region.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{
    [ViewSortHint("04"), Export]
    public partial class MenuItemView : UserControl
    {
        public MenuItemView()
        {
            InitializeComponent();
        }

        [Import]
        public IMenuItemViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
