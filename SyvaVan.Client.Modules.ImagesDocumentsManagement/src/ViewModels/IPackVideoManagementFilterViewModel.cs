namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the PackVideoManagementFilterView imports its view model by.
	/// </summary>
	public interface IPackVideoManagementFilterViewModel
	{
	}
}
