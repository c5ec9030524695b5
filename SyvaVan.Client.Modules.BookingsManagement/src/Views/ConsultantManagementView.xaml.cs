/*
 * Code-behind for a MEF-exported user control whose DataContext is its imported view model. After
 * the XAML loads, the container sets the view model, and each selection change in the results grid
 * hands the grid's full selected-item list to it.
 */
#region Namespaces

using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

#endregion

namespace SyvaVan.Client.Modules.BookingsManagement.Views {
    #region Class: ConsultantManagementView

    /// <summary>
    ///     Interaction logic for ConsultantManagementView.xaml
    /// </summary>
    [Export("ConsultantManagementView")]
    public partial class ConsultantManagementView : UserControl {
        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConsultantManagementView" /> class.
        /// </summary>
        public ConsultantManagementView() {
            this.InitializeComponent();
        }

        #endregion

        #region Import/Export

        /// <summary>
        /// MEF fills this property import after the constructor returns, so bindings resolve only
        /// once composition has run.
        /// </summary>
        [Import]
        public IConsultantManagementViewModel ViewModel {
            get => (IConsultantManagementViewModel) this.DataContext;
            set => this.DataContext = value;
        }

        #endregion

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            IList selectedItems = this.resultsGrid.SelectedItems;

            // Sends the whole current selection rather than the event's added or removed items, so
            // the view model always sees the complete multi-selection; ViewModel must already be
            // imported.
            this.ViewModel.SetSelectedResults(selectedItems);
        }
    }

    #endregion
}
