/*
 * Code-behind for the user control exported as "SiteLocationModuleLicenceApplyView"; the injected
 * ISiteLocationModuleLicenceApplyViewModel becomes DataContext through a setter-only property, so
 * the view keeps no typed reference to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for SiteLocationModuleLicenceApplyView.xaml
    /// </summary>
    [Export("SiteLocationModuleLicenceApplyView")]
    public partial class SiteLocationModuleLicenceApplyView : UserControl
    {
        public SiteLocationModuleLicenceApplyView()
        {
            // Builds the XAML element tree, which the view model's bindings later attach to.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public ISiteLocationModuleLicenceApplyViewModel ViewModel { set { this.DataContext = value; } }
    }
}
