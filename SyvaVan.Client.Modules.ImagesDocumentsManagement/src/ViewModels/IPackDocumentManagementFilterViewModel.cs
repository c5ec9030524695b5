namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the PackDocumentManagementFilterView imports its view model by.
	/// </summary>
	public interface IPackDocumentManagementFilterViewModel
	{
	}
}
