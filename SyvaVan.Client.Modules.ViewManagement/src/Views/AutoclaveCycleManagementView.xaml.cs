/*
 * A user control exported to MEF under "AutoclaveCycleManagementView", with its markup bound to
 * the view model that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("AutoclaveCycleManagementView")]
    public partial class AutoclaveCycleManagementView : UserControl
    {
        public AutoclaveCycleManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IAutoclaveCycleManagementViewModel ViewModel
        {
            // This property is write-only, and its setter simply puts the composed view model into
            // DataContext for the bindings.
            set { this.DataContext = value; }
        }
    }
}
