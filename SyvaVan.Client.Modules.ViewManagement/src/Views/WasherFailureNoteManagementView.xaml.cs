/*
 * A user control exported to MEF under "WasherFailureNoteManagementView", with its XAML bound to
 * the view model that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("WasherFailureNoteManagementView")]
    public partial class WasherFailureNoteManagementView : UserControl
    {
        public WasherFailureNoteManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherFailureNoteManagementViewModel ViewModel
        {
            // The setter only assigns DataContext, so the injected view model is reachable
            // afterwards only through the bindings' source.
            set { this.DataContext = value; }
        }
    }
}
