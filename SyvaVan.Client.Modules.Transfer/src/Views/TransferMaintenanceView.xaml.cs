/*
 * Code-behind for a WPF user control exported to MEF by contract name. It makes the imported view
 * model the DataContext and forwards the grid's current selection to that view model whenever it
 * changes.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferMaintenanceView.xaml
    /// </summary>
    [Export("TransferMaintenanceView")]
    public partial class TransferMaintenanceView : UserControl
    {
        public TransferMaintenanceView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferMaintenanceViewModel ViewModel
        {
            // Reads back the view model by casting DataContext, so it is null until MEF has set
            // the import.
            get { return (ITransferMaintenanceViewModel) DataContext; }
            set { DataContext = value; }
        }
        /// <summary>
        /// Handles the grid's SelectionChanged event; it passes the grid's full SelectedItems list
        /// rather than only the added or removed rows, so the view model receives the whole current
        /// selection.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedList = resultsGrid.SelectedItems;

            ViewModel.SetSelectedResults(selectedList);
        }

    }
}
