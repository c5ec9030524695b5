/*
 * Shows the packing machine filter screen, exported to MEF by contract name. The imported view
 * model is set as DataContext after construction.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("PackingMachineFilterView")]
    public partial class PackingMachineFilterView : UserControl
    {
        [Import]
        public IPackingMachineFilterViewModel ViewModel { set { DataContext = value; } }
        public PackingMachineFilterView()
        {
            InitializeComponent();
        }
    }
}
