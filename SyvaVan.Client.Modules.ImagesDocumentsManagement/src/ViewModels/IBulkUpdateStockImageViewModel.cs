namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the BulkUpdateStockImageView imports its view model by.
	/// </summary>
	public interface IBulkUpdateStockImageViewModel
	{
	}
}
