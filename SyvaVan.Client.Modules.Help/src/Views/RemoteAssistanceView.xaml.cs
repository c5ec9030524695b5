/*
 * View exported under the contract name "RemoteAssistanceView"; the view model that MEF imports
 * becomes the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Help.ViewModels;

namespace SyvaVan.Client.Modules.Help.Views
{
    [Export("RemoteAssistanceView")]
    public partial class RemoteAssistanceView : UserControl
    {
        public RemoteAssistanceView()
        {
            InitializeComponent();
        }

        [Import]
        public IRemoteAssistanceViewModel ViewModel
        {
            // This is set-only, so the view model is reachable only through DataContext.
            set { this.DataContext = value; }
        }
    }
}
