/*
 * Code-behind for the user control exported as "SLAShiftSettingManagementView"; MEF injects an
 * ISLAShiftSettingManagementViewModel as DataContext. The ViewModel property also reads it back.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for SLAShiftSettingManagementView.xaml
    /// </summary>
    [Export("SLAShiftSettingManagementView")]
    public partial class SLAShiftSettingManagementView : UserControl
    {
        public SLAShiftSettingManagementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public ISLAShiftSettingManagementViewModel ViewModel
        {
            // Returns DataContext cast to the interface, so it depends on DataContext still
            // holding that view model rather than some other object.
            get { return (ISLAShiftSettingManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

    }
}
