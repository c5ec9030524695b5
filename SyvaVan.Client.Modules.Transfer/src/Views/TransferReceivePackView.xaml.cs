/*
 * Code-behind for a WPF user control exported to MEF by contract name. It exposes the imported
 * view model through DataContext and, on each grid selection change, passes the grid's selected
 * rows to the view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferReceivePackView.xaml
    /// </summary>
    [Export("TransferReceivePackView")]
    public partial class TransferReceivePackView : UserControl
    {
        public TransferReceivePackView()
        {
            InitializeComponent();
        }
        [Import]
        public ITransferReceivePackViewModel ViewModel
        {
            // Returns null until the import is set, because DataContext starts empty.
            get { return (ITransferReceivePackViewModel)DataContext; }
            set { DataContext = value; }
        }
        /// <summary>
        /// Reads the grid named ResultGrid and sends its full SelectedItems list, which holds every
        /// currently selected row and not just the change, to the view model.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {   
            var selectedList = ResultGrid.SelectedItems;

            ViewModel.SetSelectedPacks(selectedList);
        }
    }
}
