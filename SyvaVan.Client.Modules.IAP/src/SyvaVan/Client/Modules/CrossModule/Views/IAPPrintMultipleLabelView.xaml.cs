/*
 * Code-behind for a view exported under the contract name "IAPPrintMultipleLabelView" in the
 * CrossModule.Views namespace, though its view model interface comes from the IAP module.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for IAPPrintMultipleLabelView.xaml
    /// </summary>
    [Export("IAPPrintMultipleLabelView")]
    public partial class IAPPrintMultipleLabelView
    {
        public IAPPrintMultipleLabelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only import after the constructor runs, and its value becomes the
        /// DataContext for the XAML bindings.
        /// </summary>
        [Import]
        public IIAPPrintMultipleLabelViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
