/*
 * The view exported as StockConsolidateView, which sets the MEF-imported
 * IStockConsolidateViewModel as the DataContext its bindings use.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("StockConsolidateView")]
    public partial class StockConsolidateView : UserControl
    {
        public StockConsolidateView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockConsolidateViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
