namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the StockImageManagementFilterView imports its view model by.
	/// </summary>
	public interface IStockImageManagementFilterViewModel
	{
	}
}
