namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the FullImageView imports its view model by.
	/// </summary>
	public interface IFullImageViewModel
	{
	}
}
