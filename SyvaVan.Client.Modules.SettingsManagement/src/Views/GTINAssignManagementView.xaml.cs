/*
 * Presents the GTIN assignment management screen. It is exported under a string contract name, and
 * its injected view model is exposed back through a typed getter.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("GTINAssignManagementView")]

    public partial class GTINAssignManagementView : UserControl
    {
        [Import]
        public IGTINAssignManagementViewModel ViewModel
        {
            // DataContext is inherited in WPF, so before the import is set this can return a
            // parent's data context, and the cast then fails if that is another type.
            get { return (IGTINAssignManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
        public GTINAssignManagementView()
        {
            InitializeComponent();
        }
    }
}
