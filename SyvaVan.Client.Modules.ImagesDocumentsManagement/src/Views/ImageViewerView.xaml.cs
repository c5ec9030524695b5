/*
 * Hosts the image viewer screen; MEF exports it by string contract name and supplies its view
 * model through the setter below.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for ImageViewerView.xaml
    /// </summary>
    [Export("ImageViewerView")]
    public partial class ImageViewerView : UserControl
    {
        public ImageViewerView()
        {
            // Loads the XAML markup for the control.
            InitializeComponent();
        }
        [Import]
        public IImageViewerViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
