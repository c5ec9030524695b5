/*
 * Add/edit form for vehicles, exported to MEF by contract name; the injected view model becomes
 * the data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("VehicleAddEditView")]   
    public partial class VehicleAddEditView : UserControl
    {
        public VehicleAddEditView()
        {
            this.InitializeComponent();
        }

        #region View Model Injection

        [Import]
        public IVehicleAddEditViewModel ViewModel
        {
            // Casting back throws if the data context holds another type, and returns null before
            // injection.
            get { return (IVehicleAddEditViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        #endregion
    }
}
