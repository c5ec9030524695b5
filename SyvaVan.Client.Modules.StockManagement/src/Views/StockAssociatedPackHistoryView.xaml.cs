/*
 * The view exported as StockAssociatedPackHistoryView, bound to the
 * IStockAssociatedPackHistoryViewModel that MEF injects through the write-only ViewModel property.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("StockAssociatedPackHistoryView")]
    public partial class StockAssociatedPackHistoryView : UserControl
    {
        public StockAssociatedPackHistoryView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockAssociatedPackHistoryViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
