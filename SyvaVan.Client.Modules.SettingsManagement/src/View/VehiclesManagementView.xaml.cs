/*
 * Presents the vehicles management screen. MEF exports it by contract name and injects the view
 * model that its XAML bindings resolve against.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.View
{
    [Export("VehiclesManagementView")]

    public partial class VehiclesManagementView : UserControl
    {
        [Import]
        public IVehiclesManagementViewModel ViewModel
        {
            // The cast throws InvalidCastException if DataContext holds any other type.
            get { return (IVehiclesManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
        public VehiclesManagementView()
        {
            InitializeComponent();
        }
    }
}
