namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the StockVideoAddEditView imports its view model by.
	/// </summary>
	public interface IStockVideoAddEditViewModel
	{
	}
}
