/*
 * Code-behind for the user control exported as "SLAShiftSettingAddEditView"; the
 * ISLAShiftSettingAddEditViewModel that MEF injects is written to DataContext, which the XAML
 * bindings use as their source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for SLAShiftSettingAddEditView.xaml
    /// </summary>
    [Export("SLAShiftSettingAddEditView")]
    public partial class SLAShiftSettingAddEditView : UserControl
    {
        public SLAShiftSettingAddEditView()
        {
            // Creates the controls declared in the XAML; the view model arrives afterwards through
            // the import.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public ISLAShiftSettingAddEditViewModel ViewModel { set { this.DataContext = value; } }
    }
}
