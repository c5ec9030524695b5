namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the ImageResizeView imports its view model by.
	/// </summary>
	public interface IImageResizeViewModel
	{
	}
}
