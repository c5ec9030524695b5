/*
 * Code-behind exported to MEF under the contract name "IAPAddBatchToStockView"; its imported view
 * model is assigned as the DataContext for its XAML.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;


namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPAddBatchToStockView.xaml
    /// </summary>
    [Export("IAPAddBatchToStockView")]
    public partial class IAPAddBatchToStockView
    {

        public IAPAddBatchToStockView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only import after construction, which replaces DataContext with the
        /// injected view model.
        /// </summary>
        [Import]
        public IIAPAddBatchToStockViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
