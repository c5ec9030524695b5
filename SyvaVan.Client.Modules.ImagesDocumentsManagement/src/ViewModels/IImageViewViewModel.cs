namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the ImageViewView imports its view model by.
	/// </summary>
	public interface IImageViewViewModel
	{
	}
}
