/*
 * Hosts the autoclave settings editor as a MEF export looked up by contract name; the imported
 * view model becomes the data context for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("AutoclaveSettingsEditView")]
    public partial class AutoclaveSettingsEditView : UserControl
    {
        public AutoclaveSettingsEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IAutoclaveSettingsEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
