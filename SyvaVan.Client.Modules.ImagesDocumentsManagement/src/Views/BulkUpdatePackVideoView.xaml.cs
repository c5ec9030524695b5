/*
 * Hosts the pack video bulk update screen; it is exported by string contract name and data-bound
 * to an injected view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for BulkUpdatePackVideoView.xaml
    /// </summary>
    [Export("BulkUpdatePackVideoView")]
    public partial class BulkUpdatePackVideoView : UserControl
    {
        public BulkUpdatePackVideoView()
        {
            // Loads the XAML so named controls exist before the view model arrives.
            InitializeComponent();
        }
        [Import]
        public IBulkUpdatePackVideoViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
