using System.Collections;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the StockDocumentManagementView imports its view model by; the view passes its grid's selection on.
	/// </summary>
	public interface IStockDocumentManagementViewModel
	{
		void SetSelectedResults(IEnumerable selection);
	}
}
