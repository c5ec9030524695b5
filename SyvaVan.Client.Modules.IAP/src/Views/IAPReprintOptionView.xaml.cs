/*
 * Code-behind exported to MEF under "IAPReprintOptionView", taking an imported view model as its
 * DataContext; IAPReprintExtendedOptionView imports the same interface.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;


namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPReprintOptionView.xaml
    /// </summary>
    [Export("IAPReprintOptionView")]
    public partial class IAPReprintOptionView
    {
        
        public IAPReprintOptionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only import after InitializeComponent has run.
        /// </summary>
        [Import]
        public IIAPReprintOptionViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
