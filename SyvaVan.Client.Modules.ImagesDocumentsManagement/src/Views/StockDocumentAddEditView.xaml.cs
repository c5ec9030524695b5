/*
 * A MEF-exported add/edit control for stock documents. The imported view model becomes the
 * DataContext, and all editing goes through the XAML bindings to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for StockDocumentAddEditView.xaml
    /// </summary>
    [Export("StockDocumentAddEditView")]
    public partial class StockDocumentAddEditView : UserControl
    {
        public StockDocumentAddEditView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set-only. MEF sets this after construction. Any later assignment rebinds the whole form
        /// to the new view model.
        /// </summary>
        [Import]
        public IStockDocumentAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
