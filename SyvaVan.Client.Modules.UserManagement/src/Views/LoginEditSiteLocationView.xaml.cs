/*
 * View exported as "LoginEditSiteLocationView"; MEF sets its DataContext through the imported view
 * model property after the constructor has loaded the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.UserManagement.ViewModels;

namespace SyvaVan.Client.Modules.UserManagement.Views
{
    [Export("LoginEditSiteLocationView")]
    public partial class LoginEditSiteLocationView : UserControl
    {
        public LoginEditSiteLocationView()
        {
            InitializeComponent();
        }

        [Import]
        public ILoginEditSiteLocationViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
