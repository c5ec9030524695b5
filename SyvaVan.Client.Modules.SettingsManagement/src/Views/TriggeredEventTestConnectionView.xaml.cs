/*
 * WPF user control exported to MEF by contract name; the view model MEF imports is set as its data
 * context for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TriggeredEventTestConnectionView")]
    public partial class TriggeredEventTestConnectionView : UserControl
    {
        public TriggeredEventTestConnectionView()
        {
            InitializeComponent();
        }

        [Import]
        public ITriggeredEventTestConnectionViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
