/*
 * Code-behind exported to MEF as "IAPReprintExtendedOptionView"; it imports the same view model
 * interface as IAPReprintOptionView and uses it as its DataContext.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPReprintExtendedOptionView.xaml
    /// </summary>
    [Export("IAPReprintExtendedOptionView")]
    public partial class IAPReprintExtendedOptionView
    {
        public IAPReprintExtendedOptionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after construction; it has no getter.
        /// </summary>
        [Import]
        public IIAPReprintOptionViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
