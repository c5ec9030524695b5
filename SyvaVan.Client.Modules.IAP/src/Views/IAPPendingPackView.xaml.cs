/*
 * Code-behind exported to MEF under "IAPPendingPackView", whose XAML binds to the view model MEF
 * injects as its DataContext.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;


namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPPendingPackView.xaml
    /// </summary>
    [Export("IAPPendingPackView")]
    public partial class IAPPendingPackView
    {
        
        public IAPPendingPackView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This import is write-only: after composition, the view model is reachable only through
        /// DataContext.
        /// </summary>
        [Import]
        public IIAPPendingPackViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
