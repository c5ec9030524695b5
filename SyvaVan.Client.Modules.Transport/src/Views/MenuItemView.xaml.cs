/*
 * Code-behind for the transport menu entry, exported through MEF. ViewSortHint "06" positions it
 * among the other views in its region by string comparison. The imported view model becomes its
 * DataContext for the XAML bindings.
 */
using System.Dynamic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Transport.ViewModels;

namespace SyvaVan.Client.Modules.Transport.Views
{
    /// <summary>
    /// Interaction logic for MenuItemView.xaml
    /// </summary>
    [Export]
    [ViewSortHint("06")]
    public partial class MenuItemView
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
