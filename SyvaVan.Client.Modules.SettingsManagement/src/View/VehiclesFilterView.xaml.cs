/*
 * Presents the vehicles filter screen. MEF exports it under a string contract name and sets its
 * injected view model as the DataContext used by the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.View
{
    [Export("VehiclesFilterView")]
    public partial class VehiclesFilterView : UserControl
    {
        [Import]
        public IVehiclesFilterViewModel ViewModel
        {
            // A null DataContext yields null here, because casting null to an interface does not
            // throw.
            get { return (IVehiclesFilterViewModel)DataContext; }
            set { DataContext = value; }
        }
        public VehiclesFilterView()
        {
            InitializeComponent();
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
