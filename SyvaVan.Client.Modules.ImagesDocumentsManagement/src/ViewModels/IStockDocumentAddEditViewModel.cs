namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the StockDocumentAddEditView imports its view model by.
	/// </summary>
	public interface IStockDocumentAddEditViewModel
	{
	}
}
