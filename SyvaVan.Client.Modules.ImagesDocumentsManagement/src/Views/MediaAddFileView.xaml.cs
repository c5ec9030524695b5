/*
 * Hosts the add media file screen, exported by string contract name and bound to an injected view
 * model of the same interface type that MediaAddView uses.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for MediaAddFileView.xaml
    /// </summary>
    [Export("MediaAddFileView")]
    public partial class MediaAddFileView : UserControl
    {
        public MediaAddFileView()
        {
            InitializeComponent();
        }
        [Import]
        public IMediaAddViewModel ViewModel
        {
            // Becomes the DataContext for all XAML bindings.
            set { DataContext = value; }
        }
    }
}
