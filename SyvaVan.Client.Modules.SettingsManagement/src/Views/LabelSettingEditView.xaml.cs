/*
 * Editor for a label setting, exported to MEF by contract name; the injected view model becomes
 * the data context behind its XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("LabelSettingEditView")]
    public partial class LabelSettingEditView : UserControl
    {
        public LabelSettingEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public ILabelSettingEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
