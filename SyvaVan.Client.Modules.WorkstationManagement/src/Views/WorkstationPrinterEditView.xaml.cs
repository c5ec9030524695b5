/*
 * Code-behind for the workstation printer edit screen, exported as "WorkstationPrinterEditView".
 * It binds to the same view model contract as the workstation settings add/edit screen.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for WorkstationPrinterEditView.xaml
    /// </summary>
    [Export("WorkstationPrinterEditView")]
    public partial class WorkstationPrinterEditView : UserControl
    {
        public WorkstationPrinterEditView()
        {
            InitializeComponent();
        }

        #region Composition Properties
        /// <summary>
        /// The import asks for IWorkstationSettingsAddEditViewModel, not a printer-specific
        /// interface, so its bindings resolve against that settings view model's members.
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
