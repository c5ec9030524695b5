/*
 * Code-behind exported to MEF under "IAPReprintClassicView"; the imported view model is set as its
 * DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPReprintClassicView.xaml
    /// </summary>
    [Export("IAPReprintClassicView")]
    public partial class IAPReprintClassicView
    {
        public IAPReprintClassicView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only import after the constructor has run InitializeComponent.
        /// </summary>
        [Import]
        public IIAPReprintClassicViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
