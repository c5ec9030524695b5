using System.Windows.Input;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Interface to allow easy nesting of this ViewModel into other ViewModels
	/// </summary>
	public interface IImageViewerViewModel
	{
		/// <summary>
		/// Used to activate fullScreen mode for this Image Viewer
		/// </summary>
		ICommand FullScreenCommand { get; }

		/// <summary>
		/// Used to zoom into this image
		/// </summary>
		ICommand ZoomImageCommand { get; }

		/// <summary>
		/// Used to print this image
		/// </summary>
		ICommand PrintImageCommand { get; }
	}
}
