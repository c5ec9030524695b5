namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the VideoAddEditView imports its view model by.
	/// </summary>
	public interface IVideoAddEditViewModel
	{
	}
}
