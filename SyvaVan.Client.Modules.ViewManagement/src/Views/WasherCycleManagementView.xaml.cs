/*
 * A user control exported to MEF as "WasherCycleManagementView"; its XAML binds to the view model
 * that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("WasherCycleManagementView")]
    public partial class WasherCycleManagementView : UserControl
    {
        public WasherCycleManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherCycleManagementViewModel ViewModel
        {
            // The setter only assigns DataContext, which makes the view model the source for the
            // markup's bindings.
            set { this.DataContext = value; }
        }
    }
}
