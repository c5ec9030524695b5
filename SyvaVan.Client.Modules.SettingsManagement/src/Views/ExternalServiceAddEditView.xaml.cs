/*
 * Provides the external service add/edit screen. The view is exported to MEF under its string
 * contract name and gets its view model by property import.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("ExternalServiceAddEditView")]
    public partial class ExternalServiceAddEditView : UserControl
    {
        [Import]
        public IExternalServiceAddEditViewModel ViewModel { set { DataContext = value; } }
        public ExternalServiceAddEditView()
        {
            InitializeComponent();
        }
    }
}
