/*
 * Presents the add/edit screen for GTIN assignments. It is bound to an injected view model, which
 * becomes the DataContext for its XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("GTINAssignAddEditView")]
    public partial class GTINAssignAddEditView : UserControl
    {
        [Import]
        public IGTINAssignAddEditViewModel ViewModel { set { DataContext = value; } }
        public GTINAssignAddEditView()
        {
            InitializeComponent();
        }
    }
}
