/*
 * Code-behind for the user control exported under the contract name "ScheduledTaskManagementView";
 * MEF injects an IScheduledTaskManagementViewModel, which the write-only property stores as
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for ScheduleTaskManagementView.xaml
    /// </summary>
    [Export("ScheduledTaskManagementView")]
    public partial class ScheduledTaskManagementView : UserControl
    {
        public ScheduledTaskManagementView()
        {
            // Loads the XAML-declared elements; the constructor does no other setup.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IScheduledTaskManagementViewModel ViewModel { set { this.DataContext = value; } }
    }
}
