/*
 * Code-behind for the user control exported as "ModuleManagementView"; the injected
 * IModuleManagementViewModel is assigned to DataContext through a setter-only property that cannot
 * be read back.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for ModuleManagementView.xaml
    /// </summary>
    [Export("ModuleManagementView")]
    public partial class ModuleManagementView : UserControl
    {
        public ModuleManagementView()
        {
            // Creates the controls declared in the XAML; this is the constructor's only work.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IModuleManagementViewModel ViewModel { set { this.DataContext = value; } }
    }
}
