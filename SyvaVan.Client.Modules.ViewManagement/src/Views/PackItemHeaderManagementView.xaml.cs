/*
 * A user control exported to MEF as "PackItemHeaderManagementView"; the view model that MEF
 * injects becomes the source for its XAML bindings.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("PackItemHeaderManagementView")]
    public partial class PackItemHeaderManagementView : UserControl
    {
        public PackItemHeaderManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IPackItemHeaderManagementViewModel ViewModel
        {
            // Setting DataContext here is what connects the markup to the view model once
            // composition runs.
            set { this.DataContext = value; }
        }
    }
}
