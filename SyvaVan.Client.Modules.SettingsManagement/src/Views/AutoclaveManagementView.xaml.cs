/*
 * Presents the autoclave management screen. Its results grid forwards its multi-row selection to
 * the imported view model whenever a selection change is handled.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("AutoclaveManagementView")]
    public partial class AutoclaveManagementView : UserControl
    {
        [Import]
        public IAutoclaveManagementViewModel ViewModel
        {
            get { return (IAutoclaveManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
        public AutoclaveManagementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sends the grid's whole current SelectedItems list rather than only the added or removed
        /// rows from the event args. The view model therefore receives the complete set each time.
        /// </summary>
        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selectedItems = resultDataGrid.SelectedItems;
            ViewModel.SetSelectedResults(selectedItems);
        }
    }
}
