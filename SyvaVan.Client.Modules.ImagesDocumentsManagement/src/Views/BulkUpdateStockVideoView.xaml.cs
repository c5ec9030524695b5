/*
 * Hosts the stock video bulk update screen, exported by string contract name, with bindings
 * pointed at an injected view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for BulkUpdateStockVideoView.xaml
    /// </summary>
    [Export("BulkUpdateStockVideoView")]
    public partial class BulkUpdateStockVideoView : UserControl
    {
        public BulkUpdateStockVideoView()
        {
            InitializeComponent();
        }
        [Import]
        public IBulkUpdateStockVideoViewModel ViewModel
        {
            // There is no getter; the view model is reachable only through DataContext.
            set { DataContext = value; }
        }
    }
}
