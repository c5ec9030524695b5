/*
 * Code-behind for a MEF-exported menu item control, placed among the other views in its Prism
 * region by the "12" sort hint string and bound to its imported view model through DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Reporting.ViewModels;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Reporting.Views
{
    /// <summary>
    /// Interaction logic for MenuItemView.xaml
    /// </summary>
    [Export]
    [ViewSortHint("12")]
    public partial class MenuItemView : UserControl
    {
        public MenuItemView()
        {
            InitializeComponent();
        }

        [Import]
        public IMenuItemViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
