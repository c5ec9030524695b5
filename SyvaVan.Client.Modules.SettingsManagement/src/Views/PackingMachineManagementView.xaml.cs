/*
 * Presents the packing machine management screen. The view model MEF injects is stored only in
 * DataContext, which the typed property reads and casts back.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("PackingMachineManagementView")]
    public partial class PackingMachineManagementView : UserControl
    {
        [Import]
        public IPackingMachineManagementViewModel ViewModel
        {
            get { return (IPackingMachineManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
        public PackingMachineManagementView()
        {
            InitializeComponent();
        }
    }
}
