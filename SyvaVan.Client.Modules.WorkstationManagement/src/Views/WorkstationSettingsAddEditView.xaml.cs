/*
 * Code-behind for the workstation settings add/edit screen, exported as
 * "WorkstationSettingsAddEditView". The printer edit view imports the same view model interface.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for WorkstationSettingsAddEditView.xaml
    /// </summary>
    [Export("WorkstationSettingsAddEditView")]
    public partial class WorkstationSettingsAddEditView : UserControl
    {
        public WorkstationSettingsAddEditView()
        {
            InitializeComponent();
        }

        #region Composition Properties
        /// <summary>
        /// When MEF composes the view, it assigns the settings view model to DataContext, after the
        /// elements created by InitializeComponent already exist.
        /// </summary>
        [Import]
        public IWorkstationSettingsAddEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
