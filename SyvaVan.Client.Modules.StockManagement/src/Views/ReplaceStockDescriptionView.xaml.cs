/*
 * The view exported as ReplaceStockDescriptionView. MEF sets the imported view model as its
 * DataContext, and the write-only property gives no way to read it back.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
    [Export("ReplaceStockDescriptionView")]
    public partial class ReplaceStockDescriptionView : UserControl
    {
        public ReplaceStockDescriptionView()
        {
            InitializeComponent();
        }

        [Import]
        public IReplaceStockDescriptionViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
