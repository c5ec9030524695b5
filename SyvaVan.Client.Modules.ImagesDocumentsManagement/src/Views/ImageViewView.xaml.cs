/*
 * Hosts the image view screen; the imported IImageViewViewModel becomes its DataContext, so its
 * bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for ImageViewView.xaml
    /// </summary>
    [Export("ImageViewView")]
    public partial class ImageViewView : UserControl
	{
		public ImageViewView()
		{
			InitializeComponent();
		}

        [Import]
		public IImageViewViewModel ViewModel
		{
			set
			{
				DataContext = value;
			}
		}		
	}
}
