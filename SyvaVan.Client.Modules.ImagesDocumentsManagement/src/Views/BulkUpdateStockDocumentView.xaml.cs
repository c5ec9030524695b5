/*
 * Hosts the stock document bulk update screen, exported under a string contract name and bound to
 * a view model supplied by MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for BulkUpdateStockDocumentView.xaml
    /// </summary>
    [Export("BulkUpdateStockDocumentView")]
    public partial class BulkUpdateStockDocumentView : UserControl
    {
        public BulkUpdateStockDocumentView()
        {
            InitializeComponent();
        }
        [Import]
        public IBulkUpdateStockDocumentViewModel ViewModel
        {
            // Assigning DataContext here makes every binding in the XAML target the injected view
            // model.
            set { DataContext = value; }
        }
    }
}
