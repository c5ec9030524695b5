/*
 * WPF user control exported to MEF by contract name; its imported view model becomes the data
 * context for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("LogoAddEditView")]
    public partial class LogoAddEditView : UserControl
    {
        public LogoAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public ILogoAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
