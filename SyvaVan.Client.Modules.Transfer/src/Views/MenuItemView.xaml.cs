/*
 * Menu entry view that MEF exports and Prism orders within its region by the "08" sort hint; the
 * imported view model becomes the data context its bindings read.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    [Export]
    [ViewSortHint("08")]
    public partial class MenuItemView : UserControl
    {
        public MenuItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: MEF sets it after construction, and only DataContext keeps the value.
        /// </summary>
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
