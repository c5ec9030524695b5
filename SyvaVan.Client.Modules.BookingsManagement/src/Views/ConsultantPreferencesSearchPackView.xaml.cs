using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{    
    /// <summary>
    /// A <see cref="UserControl"/> that presents the search results when
    /// searching for Locate Pack Material Items.
    /// </summary>
    [Export("ConsultantPreferencesSearchPackView")]
    public partial class ConsultantPreferencesSearchPackView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConsultantPreferencesSearchPackView"/> class.
        /// </summary>
        public ConsultantPreferencesSearchPackView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        [Import]
        public IConsultantPreferencesSearchPackViewModel ViewModel
        {
            get
            {
                // The cast throws if DataContext holds an object that does not implement this
                // interface.
                return (IConsultantPreferencesSearchPackViewModel)this.DataContext;
            }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the SearchResultGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void SearchResultGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItems is handed over as a live list, so the view model sees later selection
            // changes unless it copies it.
            var selectedResults = this.SearchResultGrid.SelectedItems as IList;
            // Called on every selection change, including when the grid is cleared, so the view
            // model must accept an empty list; this also assumes the import has been filled, as a
            // null ViewModel would throw here.
            this.ViewModel.SetSelectedResults(selectedResults);
        }
    }
}
