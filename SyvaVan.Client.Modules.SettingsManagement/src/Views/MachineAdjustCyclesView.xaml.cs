/*
 * Code-behind for the machine cycle adjustment screen, which loads its markup and uses the view
 * model MEF imports as its data context.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("MachineAdjustCyclesView")]
    public partial class MachineAdjustCyclesView : UserControl
    {
        public MachineAdjustCyclesView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; MEF supplies the view model, which becomes the DataContext for all
        /// bindings.
        /// </summary>
        [Import]
        public IMachineAdjustCyclesViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
