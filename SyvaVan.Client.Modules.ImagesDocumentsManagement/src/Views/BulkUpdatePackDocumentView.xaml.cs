/*
 * Hosts the pack document bulk update screen, exported under a string contract name so it can be
 * resolved by that name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for BulkUpdatePackDocumentView.xaml
    /// </summary>
    [Export("BulkUpdatePackDocumentView")]
    public partial class BulkUpdatePackDocumentView : UserControl
    {
        public BulkUpdatePackDocumentView()
        {
            InitializeComponent();
        }
        [Import]
        public IBulkUpdatePackDocumentViewModel ViewModel
        {
            // MEF sets this after construction, so XAML bindings resolve against the injected view
            // model.
            set { DataContext = value; }
        }
    }
}
