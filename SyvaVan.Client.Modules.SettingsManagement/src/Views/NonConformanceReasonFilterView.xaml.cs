/*
 * WPF user control exported to MEF by contract name; the imported view model is set as its data
 * context so the XAML bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("NonConformanceReasonFilterView")]
    public partial class NonConformanceReasonFilterView : UserControl
    {
        public NonConformanceReasonFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public INonConformanceReasonFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
