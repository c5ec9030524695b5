using System.Collections;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the PackImageManagementView imports its view model by; the view passes its grid's selection on.
	/// </summary>
	public interface IPackImageManagementViewModel
	{
		void SetSelectedResults(IEnumerable selection);
	}
}
