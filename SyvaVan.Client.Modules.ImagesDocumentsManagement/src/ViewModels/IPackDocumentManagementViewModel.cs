using System.Collections;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the PackDocumentManagementView imports its view model by; the view passes its grid's selection on.
	/// </summary>
	public interface IPackDocumentManagementViewModel
	{
		void SetSelectedResults(IEnumerable selection);
	}
}
