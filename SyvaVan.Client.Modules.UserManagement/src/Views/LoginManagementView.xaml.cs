/*
 * View exported as "LoginManagementView", bound through its DataContext to whatever
 * ILoginManagementViewModel export MEF supplies.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.UserManagement.ViewModels;

namespace SyvaVan.Client.Modules.UserManagement.Views
{
    [Export("LoginManagementView")]
    public partial class LoginManagementView : UserControl
    {
        public LoginManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public ILoginManagementViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
