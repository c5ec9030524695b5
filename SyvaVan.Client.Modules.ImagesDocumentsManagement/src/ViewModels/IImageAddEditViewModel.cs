namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the ImageAddEditView imports its view model by.
	/// </summary>
	public interface IImageAddEditViewModel
	{
	}
}
