/*
 * Hosts a results grid for the user control exported as "VehicleCheckManagementView". MEF injects
 * the IVehicleCheckManagementViewModel as DataContext. The grid's current selection is pushed to
 * that view model whenever the selection changes.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for VehicleCheckManagementView.xaml
    /// </summary>
    [Export("VehicleCheckManagementView")]
    public partial class VehicleCheckManagementView : UserControl
    {
        public VehicleCheckManagementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IVehicleCheckManagementViewModel ViewModel
        {
            // Gets the view model by casting DataContext, so it relies on DataContext still being
            // the injected IVehicleCheckManagementViewModel.
            get { return (IVehicleCheckManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItems = this.resultsGrid.SelectedItems;
            // Passes the complete SelectedItems collection, not e.AddedItems or e.RemovedItems, so
            // the view model always sees the full selection; for example, after a second row is
            // ctrl-clicked it receives both rows.
            ViewModel.SetSelectedResults(selectedItems);
        }
    }
}
