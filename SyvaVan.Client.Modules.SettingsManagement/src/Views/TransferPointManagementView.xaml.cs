/*
 * Code-behind for the transfer point management screen. Besides binding to the view model imported
 * through MEF, it forwards the results grid's current selection to that view model whenever the
 * selection changes.
 */
using System.ComponentModel.Composition;

using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TransferPointManagementView")]
    public partial class TransferPointManagementView : UserControl
    {
        public TransferPointManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public ITransferPointManagementViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
            // Reads back through DataContext with a direct cast, so a DataContext of another type
            // throws InvalidCastException rather than returning null.
            get
            {
                return (ITransferPointManagementViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// Runs on every selection change and passes the grid's whole current selection, not just
        /// the items added or removed.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var selectedItems = this.resultsGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(selectedItems);
        }
    }
}
