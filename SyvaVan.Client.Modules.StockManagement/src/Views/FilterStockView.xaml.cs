/*
 * The view exported as FilterStockView, whose bindings resolve against the IFilterStockViewModel
 * that MEF injects as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("FilterStockView")]
    public partial class FilterStockView : UserControl
    {
        public FilterStockView()
        {
            InitializeComponent();
        }

        [Import]
        public IFilterStockViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
