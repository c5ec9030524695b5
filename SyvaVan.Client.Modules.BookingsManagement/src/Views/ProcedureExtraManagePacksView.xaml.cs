/*
 * Code-behind for a MEF-exported user control for managing packs. The constructor loads the XAML,
 * and the container then injects the view model, which becomes the DataContext for all bindings.
 */
#region Namespaces

using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

#endregion

namespace SyvaVan.Client.Modules.BookingsManagement.Views {
    #region Class: ProcedureExtraManagePacksView

    /// <summary>
    ///     Interaction logic for ProcedureExtraManagePacksView.xaml
    /// </summary>
    [Export("ProcedureExtraManagePacksView")]
    public partial class ProcedureExtraManagePacksView : UserControl {
        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProcedureExtraManagePacksView" /> class.
        /// </summary>
        public ProcedureExtraManagePacksView() {
            // Loads the XAML and creates named elements such as AlternativeItemGrid; it must run
            // before any code touches them.
            this.InitializeComponent();
        }

        #endregion

        #region Import/Export

        /// <summary>
        /// Being a property import, this is filled after the constructor returns, so bindings
        /// resolve only once the container has composed the view.
        /// </summary>
        [Import]
        public IProcedureExtraManagePacksViewModel ViewModel {
            get => (IProcedureExtraManagePacksViewModel) this.DataContext;
            set => this.DataContext = value;
        }

        #endregion

        private void PreferredItem_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        private void AlternativeItem_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            var items = AlternativeItemGrid.SelectedItems;
        }
    }

    #endregion
}
