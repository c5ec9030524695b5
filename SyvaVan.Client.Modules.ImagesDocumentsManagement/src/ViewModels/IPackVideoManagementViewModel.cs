using System.Collections;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the PackVideoManagementView imports its view model by; the view passes its grid's selection on.
	/// </summary>
	public interface IPackVideoManagementViewModel
	{
		void SetSelectedResults(IEnumerable selection);
	}
}
