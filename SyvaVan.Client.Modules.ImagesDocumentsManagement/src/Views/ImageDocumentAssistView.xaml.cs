/*
 * Hosts the image/document assist screen, exported by name; MEF injects
 * IImageDocumentAssistViewModel, which becomes the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for ImageDocumentAssistView.xaml
    /// </summary>
    [Export("ImageDocumentAssistView")]
    public partial class ImageDocumentAssistView : UserControl
    {
        public ImageDocumentAssistView()
        {
            InitializeComponent();
        }

        [Import]
        public IImageDocumentAssistViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
