/*
 * A user control exported to MEF under "VersionManagementView", with its XAML bound to the view
 * model that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("VersionManagementView")]
    public partial class VersionManagementView : UserControl
    {
        public VersionManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IVersionManagementViewModel ViewModel
        {
            // Assigning DataContext lets every binding in the markup resolve against the composed
            // view model.
            set { this.DataContext = value; }
        }
    }
}
