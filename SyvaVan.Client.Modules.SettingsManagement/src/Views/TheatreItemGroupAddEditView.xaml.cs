/*
 * WPF user control exported to MEF by contract name; the imported view model becomes the data
 * context used by its XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TheatreItemGroupAddEditView")]
    public partial class TheatreItemGroupAddEditView : UserControl
    {
        public TheatreItemGroupAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreItemGroupAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
