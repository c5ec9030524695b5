/*
 * WPF user control exported to MEF by contract name; the imported view model becomes the data
 * context used by its XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TheatreItemGroupFilterView")]
    public partial class TheatreItemGroupFilterView : UserControl
    {
        public TheatreItemGroupFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreItemGroupFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
