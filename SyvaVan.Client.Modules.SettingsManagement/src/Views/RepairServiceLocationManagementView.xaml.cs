/*
 * Code-behind for the repair service location management screen, loading its markup and taking its
 * view model from MEF as the data context.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("RepairServiceLocationManagementView")]
    public partial class RepairServiceLocationManagementView : UserControl
    {
        public RepairServiceLocationManagementView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; MEF assigns the view model, which the markup's bindings then read
        /// through DataContext.
        /// </summary>
        [Import]
        public IRepairServiceLocationManagementViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
