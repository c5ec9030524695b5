/*
 * Filter panel for despatch trolleys, exported to MEF by contract name; the imported view model is
 * assigned as data context and cannot be read back through the property.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("DespatchTrolleyFilterView")]
    public partial class DespatchTrolleyFilterView : UserControl
    {
        public DespatchTrolleyFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IDespatchTrolleyFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
