/*
 * Code-behind for the transfer workstation assignment add/edit screen. Its MEF export name,
 * "TransferWorkstationAssignAddEditView", is how the screen is resolved.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for TransferWorkstationAssignAddEditView.xaml
    /// </summary>
    [Export("TransferWorkstationAssignAddEditView")]
    public partial class TransferWorkstationAssignAddEditView : UserControl
    {
        public TransferWorkstationAssignAddEditView()
        {
            InitializeComponent();
        }

        #region Composition Properties
        /// <summary>
        /// MEF sets this after construction, so the generated elements already exist when the
        /// assignment view model is assigned to DataContext and their bindings attach.
        /// </summary>
        [Import]
        public ITransferWorkstationAssignAddEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
