/*
 * Hosts the add media screen, exported by string contract name; its view model interface is the
 * one MediaAddFileView also imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for MediaAddView.xaml
    /// </summary>
    [Export("MediaAddView")]
    public partial class MediaAddView : UserControl
    {
        public MediaAddView()
        {
            InitializeComponent();
        }
        [Import]
        public IMediaAddViewModel ViewModel
        {
            // MEF sets this after construction, so bindings resolve against it.
            set { DataContext = value; }
        }
    }
}
