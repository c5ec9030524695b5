/*
 * Code-behind exported under the string "LoginAddView", so navigation finds it by that name; MEF
 * sets the imported view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.UserManagement.ViewModels;

namespace SyvaVan.Client.Modules.UserManagement.Views
{
    [Export("LoginAddView")]
    public partial class LoginAddView : UserControl
    {
        public LoginAddView()
        {
            InitializeComponent();
        }

        [Import]
        public ILoginAddViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
