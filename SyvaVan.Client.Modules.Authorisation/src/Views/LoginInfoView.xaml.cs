/*
 * Builds a MEF-exported user control and hands its imported view model to WPF data binding by
 * setting it as the data context.
 */
using SyvaVan.Client.Modules.Authorisation.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Authorisation.Views
{
    [Export("LoginInfoView")]
    public partial class LoginInfoView : UserControl
    {
        /// <summary>
        /// Initalises a new instance of the <see cref="LoginInfoView"/> class.
        /// </summary>
        public LoginInfoView()
        {
            InitializeComponent();
        }

        [Import]
        public ILoginInfoViewModel ViewModel
        {
            // No getter exists, so the value is reachable only through DataContext.
            set { this.DataContext = value; }
        }
    }
}
