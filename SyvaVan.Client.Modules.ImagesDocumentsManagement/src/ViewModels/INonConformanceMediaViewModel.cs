namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the NonConformanceMediaView imports its view model by.
	/// </summary>
	public interface INonConformanceMediaViewModel
	{
	}
}
