namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the MediaAddView imports its view model by.
	/// </summary>
	public interface IMediaAddViewModel
	{
	}
}
