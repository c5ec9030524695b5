/*
 * WPF user control exported to MEF under a string contract name so it can be resolved by that
 * name; the imported view model becomes its data context.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("DespatchTrolleyRepairServiceReturnView")]
    public partial class DespatchTrolleyRepairServiceReturnView : UserControl
    {
        public DespatchTrolleyRepairServiceReturnView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchTrolleyRepairServiceReturnViewModel ViewModel
        {
            // Write-only: the view model is kept only as the DataContext that the XAML bindings
            // read.
            set { this.DataContext = value; }
        }
    }
}
