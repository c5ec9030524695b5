/*
 * WPF user control exported to MEF by contract name, with the imported view model as data context
 * and a tab-sizing step run at construction.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Client.Infrastructure.Extensions;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("SiteLocationSettingsView")]
    public partial class SiteLocationSettingsView : UserControl
    {
        public SiteLocationSettingsView()
        {
            InitializeComponent();
            // tabDetails only exists after InitializeComponent, so this extension call must follow
            // it.
            tabDetails.FixTabItemSizes();
        }


        [Import]
        public ISiteLocationSettingsViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
