/*
 * Shows the GTIN assignment filter screen. MEF sets the imported view model as DataContext once
 * the constructor has run.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("GTINAssignFilterView")]
    public partial class GTINAssignFilterView : UserControl
    {
        [Import]
        public IGTINAssignFilterViewModel ViewModel { set { DataContext = value; } }
        public GTINAssignFilterView()
        {
            InitializeComponent();
        }
    }
}
