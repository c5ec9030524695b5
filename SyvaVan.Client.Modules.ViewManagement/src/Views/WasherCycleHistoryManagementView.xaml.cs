/*
 * A user control exported to MEF under "WasherCycleHistoryManagementView", whose bindings resolve
 * against the view model that MEF imports.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("WasherCycleHistoryManagementView")]
    public partial class WasherCycleHistoryManagementView : UserControl
    {
        public WasherCycleHistoryManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherCycleHistoryManagementViewModel ViewModel
        {
            // This property is write-only, so after composition the view model can be read only
            // through DataContext.
            set { this.DataContext = value; }
        }
    }
}
