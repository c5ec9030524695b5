namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the stock video filter view imports its view model by.
	/// </summary>
	public interface IStockVideoManagementFilterViewModel
	{
	}
}
