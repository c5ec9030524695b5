/*
 * The view exported as StockFindView. The view model that MEF imports becomes its DataContext, and
 * this class provides no getter for it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("StockFindView")]
    public partial class StockFindView : UserControl
    {

        public StockFindView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockFindViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
