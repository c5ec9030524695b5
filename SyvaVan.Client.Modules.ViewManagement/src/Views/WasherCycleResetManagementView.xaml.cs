/*
 * A user control exported to MEF under "WasherCycleResetManagementView"; its markup binds to the
 * view model that MEF imports.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("WasherCycleResetManagementView")]
    public partial class WasherCycleResetManagementView : UserControl
    {
        public WasherCycleResetManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherCycleResetManagementViewModel ViewModel
        {
            // There is no getter, so the composed view model is kept only as the DataContext that
            // the bindings read.
            set { this.DataContext = value; }
        }
    }
}
