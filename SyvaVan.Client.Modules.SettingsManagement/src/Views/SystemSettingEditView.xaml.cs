/*
 * Code-behind for the user control exported as "SystemSettingEditView". It builds its tab control
 * and calls the FixTabItemSizes extension on it. It then binds to the ISystemSettingEditViewModel
 * that MEF injects as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for SystemSettingEditView.xaml
    /// </summary>
    [Export("SystemSettingEditView")]
    public partial class SystemSettingEditView : UserControl
    {
        public SystemSettingEditView()
        {
            InitializeComponent();
            // This call must come after InitializeComponent, because tabDetails is created by the
            // XAML loading that call performs.
            tabDetails.FixTabItemSizes();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public ISystemSettingEditViewModel ViewModel { set { this.DataContext = value; } }
    }
}
