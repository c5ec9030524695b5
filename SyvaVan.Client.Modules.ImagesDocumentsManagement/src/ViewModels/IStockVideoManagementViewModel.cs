using System.Collections;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the StockVideoManagementView imports its view model by; the view passes its grid's selection on.
	/// </summary>
	public interface IStockVideoManagementViewModel
	{
		void SetSelectedResults(IEnumerable selection);
	}
}
