namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the BulkUpdatePackVideoView imports its view model by.
	/// </summary>
	public interface IBulkUpdatePackVideoViewModel
	{
	}
}
