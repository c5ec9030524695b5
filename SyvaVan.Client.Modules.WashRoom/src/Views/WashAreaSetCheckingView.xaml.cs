/*
 * WPF control exported to MEF under "WashAreaSetCheckingView"; MEF injects its view model, which
 * is used as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("WashAreaSetCheckingView")]
    public partial class WashAreaSetCheckingView : UserControl
    {
        public WashAreaSetCheckingView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// There is no getter, so DataContext is the only way to read the view model.
        /// </summary>
        [Import]
        public IWashAreaSetCheckingViewModel ViewModel
        { set { DataContext = value; } }
    }
}
