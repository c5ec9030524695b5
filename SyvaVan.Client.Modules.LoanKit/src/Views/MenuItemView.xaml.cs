/*
 * Menu entry view exported by type, the one the module hands to its base class, with a sort hint
 * of 10 for ordering among region views; MEF supplies its view model as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Client.Modules.LoanKit.ViewModels;

namespace SyvaVan.Client.Modules.LoanKit.Views
{
    [Export]
    [ViewSortHint("10")]
    public partial class MenuItemView : UserControl
    {
        public MenuItemView()
        {
            InitializeComponent();
        }
        [Import]
        public IMenuItemViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
