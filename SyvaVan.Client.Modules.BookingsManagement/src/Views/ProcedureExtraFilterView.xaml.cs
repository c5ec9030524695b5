/*
 * Code-behind for a MEF-exported filter user control that only loads its XAML and exposes its
 * imported view model as the DataContext that bindings resolve against.
 */
#region Namespaces

using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

#endregion

namespace SyvaVan.Client.Modules.BookingsManagement.Views {
    #region Class: ProcedureExtraFilterView

    /// <summary>
    ///     Interaction logic for ProcedureExtraFilterView.xaml
    /// </summary>
    [Export("ProcedureExtraFilterView")]
    public partial class ProcedureExtraFilterView : UserControl {
        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProcedureExtraFilterView" /> class.
        /// </summary>
        public ProcedureExtraFilterView() {
            this.InitializeComponent();
        }

        #endregion

        #region Import/Export

        /// <summary>
        /// MEF sets this after construction; the setter stores the model in DataContext, and the
        /// getter casts it back, throwing if DataContext holds another type.
        /// </summary>
        [Import]
        public IProcedureExtraFilterViewModel ViewModel {
            get => (IProcedureExtraFilterViewModel) this.DataContext;
            set => this.DataContext = value;
        }

        #endregion
    }

    #endregion
}
