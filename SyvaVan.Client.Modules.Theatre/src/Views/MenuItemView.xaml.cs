/*
 * Code-behind for the menu item control. MEF exports it without a contract name, and Prism uses
 * sort hint "07" to order it among views in the same region.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export, ViewSortHint("07")]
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
