/*
 * Exported code-behind for a preferences management control. MEF injects the view model as
 * DataContext, and each selection change in the result grid is forwarded to that view model.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    [Export("ConsultantPreferencesManagementView")]
    public partial class ConsultantPreferencesManagementView : UserControl
    {
        public ConsultantPreferencesManagementView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IConsultantPreferencesManagementViewModel ViewModel
        {
            get { return (IConsultantPreferencesManagementViewModel)DataContext; }
            set { DataContext = value; }
        }

        #endregion

        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // DataGrid.SelectedItems is already an IList, so the view model receives the same
            // collection object the grid keeps updating, not a copy.
            var selectedResults = this.resultDataGrid.SelectedItems as IList;
            // Reads the view model back from DataContext, so this relies on the MEF import having
            // happened before any selection change.
            this.ViewModel.SetSelectedResults(selectedResults);
        }
    }
}
