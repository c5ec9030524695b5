namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the BulkUpdatePackImageView imports its view model by.
	/// </summary>
	public interface IBulkUpdatePackImageViewModel
	{
	}
}
