/*
 * WPF user control exported to MEF by contract name; its imported view model becomes the data
 * context for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("SupplierFilterView")]
    public partial class SupplierFilterView : UserControl
    {
        public SupplierFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ISupplierFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
