/*
 * Shows the autoclave filter screen. MEF exports it under its contract name and writes the
 * imported view model straight into DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("AutoclaveFilterView")]
    public partial class AutoclaveFilterView : UserControl
    {
        [Import]
        public IAutoclaveFilterViewModel ViewModel { set { DataContext = value; } }
        public AutoclaveFilterView()
        {
            InitializeComponent();
        }
    }
}
