/*
 * The view exported as StockAddEditView, with the imported IStockAddEditViewModel as its
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("StockAddEditView")]
    public partial class StockAddEditView : UserControl
    {
        public StockAddEditView()
        {
            InitializeComponent();
            // This must come after InitializeComponent, which creates the tabDetails control
            // declared in XAML.
            tabDetails.FixTabItemSizes();
        }

        [Import]
        public IStockAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
