/*
 * Code-behind exported to MEF under "RejectToWashView", whose XAML binds to the view model MEF
 * injects as DataContext.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for RejectToWashView.xaml
    /// </summary>
    [Export("RejectToWashView")]
    public partial class RejectToWashView
    {
        public RejectToWashView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This write-only import is set by MEF after InitializeComponent has run.
        /// </summary>
        [Import]
        public IRejectToWashViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
