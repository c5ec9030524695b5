/*
 * Presents the scan value modifier management screen. MEF supplies its view model, which lives in
 * DataContext and is read back through a cast.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("ScanValueModifierManagementView")]
    public partial class ScanValueModifierManagementView : UserControl
    {
        [Import]
        public IScanValueModifierManagementViewModel ViewModel
        {
            // An InvalidCastException follows if DataContext holds some other type.
            get { return (IScanValueModifierManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
        public ScanValueModifierManagementView()
        {
            InitializeComponent();
        }
    }
}
