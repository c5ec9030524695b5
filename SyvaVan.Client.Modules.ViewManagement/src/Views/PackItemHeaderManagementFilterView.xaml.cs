/*
 * A user control exported to MEF under "PackItemHeaderManagementFilterView", with its bindings
 * resolved against the view model that MEF imports.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("PackItemHeaderManagementFilterView")]
    public partial class PackItemHeaderManagementFilterView : UserControl
    {
        public PackItemHeaderManagementFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IPackItemHeaderManagementFilterViewModel ViewModel
        {
            // This property is write-only, so the injected view model is kept only as the
            // DataContext that the markup binds to.
            set { this.DataContext = value; }
        }
    }
}
