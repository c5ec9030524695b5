/*
 * Presents the storage cabinet management screen. It passes the selection in its results grid to
 * the imported view model whenever a selection change is handled.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("StorageCabinetManagementView")]

    public partial class StorageCabinetManagementView : UserControl
    {
        [Import]
        public IStorageCabinetManagementViewModel ViewModel
        {
            get { return (IStorageCabinetManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
        public StorageCabinetManagementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sends the grid's whole SelectedItems list rather than the event's added or removed rows,
        /// so a multi-row selection reaches the view model in full. This relies on DataContext
        /// holding the view model, since the ViewModel getter casts it.
        /// </summary>
        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selectedItems = resultDataGrid.SelectedItems;
            ViewModel.SetSelectedResults(selectedItems);
        }
    }
}
