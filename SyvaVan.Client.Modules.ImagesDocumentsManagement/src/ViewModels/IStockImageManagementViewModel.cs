using System.Collections;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the StockImageManagementView imports its view model by; the view passes its grid's selection on.
	/// </summary>
	public interface IStockImageManagementViewModel
	{
		void SetSelectedResults(IEnumerable selection);
	}
}
