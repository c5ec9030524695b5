/*
 * Shows the external service management screen, exported by string contract name. Importers must
 * ask for exactly that name to receive it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("ExternalServiceManagementView")]
    public partial class ExternalServiceManagementView : UserControl
    {
        /// <summary>
        /// Set-only: the view model can be read back only as DataContext.
        /// </summary>
        [Import]
        public IExternalServiceManagementViewModel ViewModel { set { DataContext = value; } }
        public ExternalServiceManagementView()
        {
            InitializeComponent();
        }
    }
}
