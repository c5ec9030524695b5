/*
 * Shows the storage cabinet filter screen. Its view model arrives by MEF property import after
 * construction and is set as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("StorageCabinetFilterView")]
    public partial class StorageCabinetFilterView : UserControl
    {
        [Import]
        public IStorageCabinetFilterViewModel ViewModel { set { DataContext = value; } }

        public StorageCabinetFilterView()
        {
            InitializeComponent();
        }
    }
}
