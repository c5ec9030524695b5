/*
 * Hosts the stock image bulk update screen; MEF exports it by string contract name and injects its
 * view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for BulkUpdateStockImageView.xaml
    /// </summary>
    [Export("BulkUpdateStockImageView")]
    public partial class BulkUpdateStockImageView : UserControl
    {
        public BulkUpdateStockImageView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Property injection: MEF fills this after the constructor, replacing any earlier
        /// DataContext.
        /// </summary>
        [Import]
        public IBulkUpdateStockImageViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
