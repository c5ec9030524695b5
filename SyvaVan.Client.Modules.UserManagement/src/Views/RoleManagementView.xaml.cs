/*
 * View exported as "RoleManagementView"; the imported IRoleManagementViewModel is set as
 * DataContext, so the XAML binds to its commands.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.UserManagement.ViewModels;

namespace SyvaVan.Client.Modules.UserManagement.Views
{
    [Export("RoleManagementView")]
    public partial class RoleManagementView : UserControl
    {
        public RoleManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IRoleManagementViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
