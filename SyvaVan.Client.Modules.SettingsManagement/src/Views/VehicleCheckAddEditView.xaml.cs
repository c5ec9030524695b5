/*
 * Code-behind for the user control exported as "VehicleCheckAddEditView"; the injected
 * IVehicleCheckAddEditViewModel is assigned to DataContext through a setter-only property for the
 * XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for VehicleCheckAddEditView.xaml
    /// </summary>
    [Export("VehicleCheckAddEditView")]
    public partial class VehicleCheckAddEditView : UserControl
    {
        public VehicleCheckAddEditView()
        {
            // Creates the controls declared in the XAML; the view model is attached later by the
            // import.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IVehicleCheckAddEditViewModel ViewModel { set { this.DataContext = value; } }
    }
}
