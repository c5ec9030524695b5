/*
 * Filter panel for autoclave trolleys, exported to MEF by contract name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("AutoclaveTrolleyFilterView")]
    public partial class AutoclaveTrolleyFilterView : UserControl
    {
        public AutoclaveTrolleyFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IAutoclaveTrolleyFilterViewModel ViewModel
        {
            // Setter only: MEF assigns the imported view model here, and the XAML bindings resolve
            // against it.
            set { this.DataContext = value; }
        }
    }
}
