namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the PackImageManagementFilterView imports its view model by.
	/// </summary>
	public interface IPackImageManagementFilterViewModel
	{
	}
}
