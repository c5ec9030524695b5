/*
 * The view exported as StockUpdateView, bound to the IStockUpdateViewModel that MEF injects as its
 * DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("StockUpdateView")]
    public partial class StockUpdateView : UserControl
    {
        public StockUpdateView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockUpdateViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
