/*
 * Code-behind for a MEF-exported pack search user control. MEF injects the view model as
 * DataContext, and whenever the search result grid's selection changes, the currently selected
 * rows are handed to the view model.
 */
#region Namespaces

using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;
#endregion

namespace SyvaVan.Client.Modules.BookingsManagement.Views {
    #region Class: ProcedureExtraSearchPackView

    /// <summary>
    ///     Interaction logic for ProcedureExtraSearchPackView.xaml
    /// </summary>
    [Export("ProcedureExtraSearchPackView")]
    public partial class ProcedureExtraSearchPackView : UserControl {
        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProcedureExtraSearchPackView" /> class.
        /// </summary>
        public ProcedureExtraSearchPackView() {
            this.InitializeComponent();
        }

        #endregion

        #region Import/Export

        [Import]
        public IProcedureExtraSearchPackViewModel ViewModel {
            // Casts DataContext back to the interface, so this returns null until the import is
            // satisfied.
            get => (IProcedureExtraSearchPackViewModel) this.DataContext;
            set => this.DataContext = value;
        }

        #endregion

        private void SearchResultGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            IList selectedItems = this.SearchResultGrid.SelectedItems;

            // Uses the grid's full selection list, so picks of several rows arrive together in one
            // call.
            this.ViewModel.SetSelectedResults(selectedItems);
        }
    }

    #endregion
}
