/*
 * Main transfer view, exported under a string contract name, whose result grid selection is pushed
 * to the view model that MEF imports and stores as the data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferMainView.xaml
    /// </summary>
    [Export("TransferMainView")]
    public partial class TransferMainView : UserControl
    {
        public TransferMainView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferMainViewModel ViewModel
        {
            // There is no backing field, so the getter casts DataContext back and throws if
            // another non-null type was assigned there.
            get { return (ITransferMainViewModel)DataContext; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Sends the grid's whole current selection rather than the added or removed items in e;
        /// the view model must also implement the offsite received search results interface or the
        /// cast throws.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var selection = ResultGrid.SelectedItems;
            ((ISearchResultsViewModel<OffsiteReceivedFilterDTO, OffsiteReceivedDTO>)ViewModel).SetSelectedResults(selection);
        }
    }
}
