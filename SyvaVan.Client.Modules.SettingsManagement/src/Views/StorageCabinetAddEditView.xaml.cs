/*
 * Provides the storage cabinet add/edit screen, exported to MEF by contract name. The imported
 * view model becomes its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("StorageCabinetAddEditView")]
    public partial class StorageCabinetAddEditView : UserControl
    {
        [Import]
        public IStorageCabinetAddEditViewModel ViewModel { set { DataContext = value; } }

        public StorageCabinetAddEditView()
        {
            InitializeComponent();
        }
    }
}
