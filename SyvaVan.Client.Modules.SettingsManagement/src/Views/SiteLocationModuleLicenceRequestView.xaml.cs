/*
 * Code-behind for the user control exported as "SiteLocationModuleLicenceRequestView"; MEF
 * supplies an ISiteLocationModuleLicenceRequestViewModel, and the import setter sets it as
 * DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for SiteLocationModuleLicenceRequestView.xaml
    /// </summary>
    [Export("SiteLocationModuleLicenceRequestView")]
    public partial class SiteLocationModuleLicenceRequestView : UserControl
    {
        public SiteLocationModuleLicenceRequestView()
        {
            // Creates the controls declared in the XAML; the constructor has no other logic.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public ISiteLocationModuleLicenceRequestViewModel ViewModel { set { this.DataContext = value; } }
    }
}
