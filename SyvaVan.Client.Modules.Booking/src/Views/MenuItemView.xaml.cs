/*
 * Code-behind for the menu entry view; ViewSortHint "09" orders it among the views in its Prism
 * region, and MEF sets the imported view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export, ViewSortHint("09")]
    public partial class MenuItemView : UserControl
    {
        public MenuItemView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IMenuItemViewModel ViewModel
        {
            set { DataContext = value; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
