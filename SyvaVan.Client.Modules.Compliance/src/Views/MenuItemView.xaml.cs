/*
 * Compliance menu entry exported through MEF, with Prism's ViewSortHint "13" used to order it
 * among views in the same region; the injected view model becomes its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Compliance.ViewModels;

namespace SyvaVan.Client.Modules.Compliance.Views
{
    [Export]
    [ViewSortHintAttribute("13")]
    public partial class MenuItemView : UserControl
    {
        public MenuItemView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IMenuItemViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

    }
}
