namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the BulkUpdatePackDocumentView imports its view model by.
	/// </summary>
	public interface IBulkUpdatePackDocumentViewModel
	{
	}
}
