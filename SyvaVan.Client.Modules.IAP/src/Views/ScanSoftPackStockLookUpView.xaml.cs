/*
 * Screen for looking up scanned soft-pack stock, registered by contract name, with its imported
 * view model used as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("ScanSoftPackStockLookUpView")]
    public partial class ScanSoftPackStockLookUpView : UserControl
    {
        public ScanSoftPackStockLookUpView()
        {
            InitializeComponent();
        }

        [Import]
        public IScanSoftPackStockLookUpViewModel ViewModel { set { DataContext = value; } }
    }
}
