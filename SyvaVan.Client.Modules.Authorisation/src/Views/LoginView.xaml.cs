using SyvaVan.Client.Modules.Authorisation.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Authorisation.Views
{
    [Export("LoginView")]
    public partial class LoginView : UserControl
    {
        /// <summary>
        /// Initalises a new instance of the <see cref="LoginView"/> class.
        /// </summary>
        public LoginView()
        {
            InitializeComponent();
        }

        [Import]
        public ILoginViewModel ViewModel
        {
            // The view model is only written here. Read it back through DataContext, since the
            // property has no getter.
            set { this.DataContext = value; }
        }
    }
}
