/*
 * Exposes the theatre user search results view to MEF by contract name, and binds it to the
 * imported management view model through DataContext. Whenever the grid's selection changes, every
 * selected row is passed to the view model at once.
 */
namespace SyvaVan.Client.Modules.TheatreManagement.Views
{
    using System.Collections;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Theatre;

    [Export("TheatreUserManagementView")]
    public partial class TheatreUserManagementView : UserControl
    {
        public TheatreUserManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public ITheatreUserManagementViewModel ViewModel
        {
            get { return (ITheatreUserManagementViewModel) this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Passes the grid's full SelectedItems list, not only the item that changed, so the view
        /// model always receives the complete current selection.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selectedItems = this.resultsGrid.SelectedItems;

            ((ISearchResultsViewModel<TheatreUserFilterDTO, TheatreUserHeaderDTO>)this.ViewModel)
                .SetSelectedResults(selectedItems);
        }
    }
}
