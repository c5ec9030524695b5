/*
 * Touch-screen set-checking view registered by contract name; composition injects its view model,
 * which becomes the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("SetCheckingTouchScreenView")]
    public partial class SetCheckingTouchScreenView : UserControl
    {
        public SetCheckingTouchScreenView()
        {
            InitializeComponent();
        }

        [Import]
        public ISetCheckingTouchScreenViewModel ViewModel { set { DataContext = value; } }
    }
}
