/*
 * Code-behind for a MEF-exported add/edit user control for tray set processing bands; beyond
 * loading its XAML and exposing the imported view model as DataContext, it holds no logic of its
 * own.
 */
#region Namespaces

using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

#endregion

namespace SyvaVan.Client.Modules.BookingsManagement.Views {
    #region Class: TraySetProcessingBandAddEditView

    /// <summary>
    ///     Interaction logic for TraySetProcessingBandAddEditView.xaml
    /// </summary>
    [Export("TraySetProcessingBandAddEditView")]
    public partial class TraySetProcessingBandAddEditView : UserControl {
        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="TraySetProcessingBandAddEditView" /> class.
        /// </summary>
        public TraySetProcessingBandAddEditView() {
            // Builds the visual tree from XAML; the view model arrives later through the property
            // import.
            this.InitializeComponent();
        }

        #endregion

        #region Import/Export

        /// <summary>
        /// The setter makes the injected model the DataContext, and the getter casts DataContext
        /// back to the interface.
        /// </summary>
        [Import]
        public ITraySetProcessingBandAddEditViewModel ViewModel {
            get => (ITraySetProcessingBandAddEditViewModel) this.DataContext;
            set => this.DataContext = value;
        }

        #endregion
    }

    #endregion
}
