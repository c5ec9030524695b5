/*
 * Hosts the image resize screen, exported by string contract name and bound to a view model that
 * MEF injects.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for ImageResizeView.xaml
    /// </summary>
    [Export("ImageResizeView")]
    public partial class ImageResizeView : UserControl
    {
        public ImageResizeView()
        {
            InitializeComponent();
        }
        [Import]
        public IImageResizeViewModel ViewModel
        {
            // Set by MEF after construction; becomes the binding source.
            set { DataContext = value; }
        }
    }
}
