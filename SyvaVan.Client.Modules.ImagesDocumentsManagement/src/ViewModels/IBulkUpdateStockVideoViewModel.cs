namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the BulkUpdateStockVideoView imports its view model by.
	/// </summary>
	public interface IBulkUpdateStockVideoViewModel
	{
	}
}
