/*
 * Code-behind for the repair service location add/edit screen; it loads its markup and binds to
 * the view model supplied through MEF.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("RepairServiceLocationAddEditView")]
    public partial class RepairServiceLocationAddEditView : UserControl
    {
        public RepairServiceLocationAddEditView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; the injected view model becomes the DataContext, so no binding
        /// resolves until MEF sets it.
        /// </summary>
        [Import]
        public IRepairServiceLocationAddEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
