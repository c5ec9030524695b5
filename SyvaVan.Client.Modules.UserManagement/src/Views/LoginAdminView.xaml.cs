/*
 * View exported as "LoginAdminView"; once composed, MEF injects ILoginAdminViewModel into the
 * setter.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.UserManagement.ViewModels;

namespace SyvaVan.Client.Modules.UserManagement.Views
{
    [Export("LoginAdminView")]
    public partial class LoginAdminView : UserControl
    {
        public LoginAdminView()
        {
            InitializeComponent();
        }

        [Import]
        public ILoginAdminViewModel ViewModel
        {
            // Write-only import: the view model is held only as DataContext, for the XAML
            // bindings.
            set { this.DataContext = value; }
        }
    }
}
