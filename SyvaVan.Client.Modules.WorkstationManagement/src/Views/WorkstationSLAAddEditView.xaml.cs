/*
 * Code-behind for the workstation SLA add/edit screen, exported under the name
 * "WorkstationSLAAddEditView" so it can be resolved by that string.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for WorkstationSLAAddEditView.xaml
    /// </summary>
    [Export("WorkstationSLAAddEditView")]
    public partial class WorkstationSLAAddEditView : UserControl
    {
        public WorkstationSLAAddEditView()
        {
            InitializeComponent();
        }

        #region Composition Properties
        /// <summary>
        /// MEF sets this write-only import once the constructor has finished, and the SLA view
        /// model becomes the DataContext for the bindings built by InitializeComponent.
        /// </summary>
        [Import]
        public IWorkstationSLAAddEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
