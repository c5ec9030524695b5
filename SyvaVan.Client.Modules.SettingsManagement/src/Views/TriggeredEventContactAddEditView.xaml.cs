/*
 * Add/edit form for triggered-event contacts, exported to MEF by contract name; the injected view
 * model is stored only as the data context for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TriggeredEventContactAddEditView")]
    public partial class TriggeredEventContactAddEditView : UserControl
    {
        public TriggeredEventContactAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public ITriggeredEventContactAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
