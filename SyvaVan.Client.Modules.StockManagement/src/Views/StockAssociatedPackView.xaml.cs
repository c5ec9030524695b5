/*
 * The view exported as StockAssociatedPackView for navigation by name, with the MEF-imported
 * IStockAssociatedPackViewModel as its DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("StockAssociatedPackView")]
    public partial class StockAssociatedPackView : UserControl
    {
        public StockAssociatedPackView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockAssociatedPackViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
