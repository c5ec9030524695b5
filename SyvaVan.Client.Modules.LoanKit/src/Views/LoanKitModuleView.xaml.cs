/*
 * Main module view, created anew for each import, that binds to its imported view model and
 * forwards each grid selection change to it as the full current selection.
 */
namespace SyvaVan.Client.Modules.LoanKit.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Infrastructure.Views;
    using SyvaVan.Client.Modules.LoanKit.ViewModels;
    using SyvaVan.Common.TransferObjects.Loan;

    [Export("LoanKitModuleView"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class LoanKitModuleView : UserControl
    {
        public LoanKitModuleView()
        {
            InitializeComponent();
        }

        #region ViewModel

        [Import]
        public ILoanKitModuleViewModel ViewModel
        {
            get { return (ILoanKitModuleViewModel)this.DataContext; }

            set { this.DataContext = value; }
        }
        #endregion

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = resultsGrid.SelectedItems;
            // Sends the whole current selection rather than just the added or removed items, and
            // needs the DataContext to already hold the view model.
            ViewModel.SetSelectedResults(selected);
        }
    }
}
