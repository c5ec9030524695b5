/*
 * WPF control exported to MEF by its type rather than by a contract name; Prism's ViewSortHint
 * "01" orders it among views in a shared region, compared as text.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export, ViewSortHint("01")]
    public partial class MenuItemView : UserControl
    {
        public MenuItemView()
        {
            this.InitializeComponent();
        }
        [Import]
        public IMenuItemViewModel ViewModel
        { set { DataContext = value; } }
    }
}
