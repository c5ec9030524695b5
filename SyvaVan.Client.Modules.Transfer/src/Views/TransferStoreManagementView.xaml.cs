/*
 * Code-behind for a WPF user control exported to MEF by contract name. It keeps the imported view
 * model in DataContext and pushes the grid's selection to it each time the selection changes.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferStoreManagementView.xaml
    /// </summary>
    [Export("TransferStoreManagementView")]
    public partial class TransferStoreManagementView : UserControl
    {
        public TransferStoreManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferStoreManagementViewModel ViewModel
        {
            // Casting DataContext gives null before MEF sets the import.
            get { return (ITransferStoreManagementViewModel) DataContext; }
            set { DataContext = value;}
        }
        /// <summary>
        /// Sends the whole SelectedItems list of resultsGrid, not only the rows just added or
        /// removed, so the view model always sees the complete current selection.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedList = resultsGrid.SelectedItems;

            ViewModel.SetSelectedResults(selectedList);
        }

    }
}
