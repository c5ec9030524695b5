namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the StockImageAddEditView imports its view model by.
	/// </summary>
	public interface IStockImageAddEditViewModel
	{
	}
}
