/*
 * Shows the scan value modifier filter screen. MEF exports it by name and assigns the imported
 * view model as DataContext after the constructor runs.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("ScanValueModifierFilterView")]
    public partial class ScanValueModifierFilterView : UserControl
    {
        [Import]
        public IScanValueModifierFilterViewModel ViewModel { set { DataContext = value; } }
        public ScanValueModifierFilterView()
        {
            InitializeComponent();
        }
    }
}
