/*
 * Code-behind for the user control exported as "VehicleCheckFilterView"; MEF supplies an
 * IVehicleCheckFilterViewModel, which the import setter stores as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for VehicleCheckFilterView.xaml
    /// </summary>
    [Export("VehicleCheckFilterView")]
    public partial class VehicleCheckFilterView : UserControl
    {
        public VehicleCheckFilterView()
        {
            // Loads the XAML-declared elements; the constructor does nothing else.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IVehicleCheckFilterViewModel ViewModel { set { this.DataContext = value; } }
    }
}
