namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the BulkUpdateStockDocumentView imports its view model by.
	/// </summary>
	public interface IBulkUpdateStockDocumentViewModel
	{
	}
}
