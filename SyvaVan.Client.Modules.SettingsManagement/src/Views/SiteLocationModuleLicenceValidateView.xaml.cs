/*
 * Code-behind for the user control exported as "SiteLocationModuleLicenceValidateView"; the
 * ISiteLocationModuleLicenceValidateViewModel that MEF injects is stored in DataContext, and the
 * XAML bindings read from it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for SiteLocationModuleLicenceValidateView.xaml
    /// </summary>
    [Export("SiteLocationModuleLicenceValidateView")]
    public partial class SiteLocationModuleLicenceValidateView : UserControl
    {
        public SiteLocationModuleLicenceValidateView()
        {
            // Loads the XAML-declared elements before the imported view model is assigned.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public ISiteLocationModuleLicenceValidateViewModel ViewModel { set { this.DataContext = value; } }
    }
}
