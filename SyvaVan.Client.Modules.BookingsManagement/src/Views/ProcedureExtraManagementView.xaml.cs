/*
 * Code-behind for a MEF-exported management user control that binds to its imported view model
 * through DataContext. It forwards each change in the result grid's multi-selection to that view
 * model as the grid's full selected-item list.
 */
#region Namespaces

using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;
#endregion

namespace SyvaVan.Client.Modules.BookingsManagement.Views {
    #region Class: ProcedureExtraManagementView

    /// <summary>
    ///     Interaction logic for ProcedureExtraManagementView.xaml
    /// </summary>
    [Export("ProcedureExtraManagementView")]
    public partial class ProcedureExtraManagementView : UserControl {
        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProcedureExtraManagementView" /> class.
        /// </summary>
        public ProcedureExtraManagementView() {
            this.InitializeComponent();
        }

        #endregion

        #region Import/Export

        [Import]
        public IProcedureExtraManagementViewModel ViewModel {
            get => (IProcedureExtraManagementViewModel) this.DataContext;
            set => this.DataContext = value;
        }

        #endregion

        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            IList selectedItems = this.resultDataGrid.SelectedItems;

            // Sends the entire SelectedItems collection, not the event's delta, so deselecting one
            // row of three yields a list of two; ViewModel must be imported before the first
            // selection event.
            this.ViewModel.SetSelectedResults(selectedItems);
        }
    }

    #endregion
}
