/*
 * WPF user control exported to MEF under a string contract name; the view model MEF imports is set
 * as its data context for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("DespatchTrolleyServiceSendView")]
    public partial class DespatchTrolleyServiceSendView : UserControl
    {
        public DespatchTrolleyServiceSendView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchTrolleyServiceSendViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
