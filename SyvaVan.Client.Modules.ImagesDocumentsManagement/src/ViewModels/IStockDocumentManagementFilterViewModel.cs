namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the StockDocumentManagementFilterView imports its view model by.
	/// </summary>
	public interface IStockDocumentManagementFilterViewModel
	{
	}
}
