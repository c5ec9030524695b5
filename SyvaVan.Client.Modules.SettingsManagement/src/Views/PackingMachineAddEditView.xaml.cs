/*
 * Provides the packing machine add/edit screen. Its imported view model is written straight to
 * DataContext and cannot be read back through this property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("PackingMachineAddEditView")]
    public partial class PackingMachineAddEditView : UserControl
    {
        [Import]
        public IPackingMachineAddEditViewModel ViewModel { set { DataContext = value; } }
        public PackingMachineAddEditView()
        {
            InitializeComponent();
        }
    }
}
