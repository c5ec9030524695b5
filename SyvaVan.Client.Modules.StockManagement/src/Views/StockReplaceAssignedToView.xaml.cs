/*
 * The view exported as StockReplaceAssignedToView, with the MEF-imported
 * IStockReplaceAssignedToViewModel as the DataContext for its bindings.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
    [Export("StockReplaceAssignedToView")]
    public partial class StockReplaceAssignedToView : UserControl
    {
        public StockReplaceAssignedToView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockReplaceAssignedToViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
