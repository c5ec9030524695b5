/*
 * Set-checking touch-screen view registered under its own contract name, separate from
 * SetCheckingTouchScreenView, with an imported view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("SetCheckingTouchScreenOriginalView")]
    public partial class SetCheckingTouchScreenOriginalView : UserControl
    {
        public SetCheckingTouchScreenOriginalView()
        {
            InitializeComponent();
        }

        [Import]
        public ISetCheckingTouchScreenOriginalViewModel ViewModel { set { DataContext = value; } }
    }
}
