/*
 * Hosts a results grid for the user control exported as "HospitalManagementView". MEF injects the
 * IHospitalManagementViewModel, which becomes the DataContext. On each selection change the grid's
 * selected rows are handed to that view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for HospitalManagementView.xaml
    /// </summary>
    [Export("HospitalManagementView")]
    public partial class HospitalManagementView : UserControl
    {
        public HospitalManagementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IHospitalManagementViewModel ViewModel
        {
            // Reads the view model back by casting DataContext, so it only holds while DataContext
            // is still the injected IHospitalManagementViewModel.
            get { return (IHospitalManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItems is the grid's whole current selection, so the view model gets the full
            // set each time, not just rows added or removed.
            var selectedItems = this.resultsGrid.SelectedItems;
            ViewModel.SetSelectedResults(selectedItems);
        }
    }

}
