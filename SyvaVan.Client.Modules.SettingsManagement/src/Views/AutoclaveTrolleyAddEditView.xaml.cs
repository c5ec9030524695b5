/*
 * Add/edit form for autoclave trolleys, exported to MEF by contract name; the injected view model
 * is kept only as the data context, with no getter to read it back.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("AutoclaveTrolleyAddEditView")]
    public partial class AutoclaveTrolleyAddEditView : UserControl
    {
        public AutoclaveTrolleyAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IAutoclaveTrolleyAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
