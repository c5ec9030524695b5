/*
 * Provides the scan value modifier add/edit screen, exported under a string contract name and
 * bound to its injected view model through DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("ScanValueModifierAddEditView")]
    public partial class ScanValueModifierAddEditView : UserControl
    {
        [Import]
        public IScanValueModifierAddEditViewModel ViewModel { set { DataContext = value; } }
        public ScanValueModifierAddEditView()
        {
            InitializeComponent();
        }
    }
}
