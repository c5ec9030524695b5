namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	/// <summary>
	/// Contract the AllDocumentTypesAddEditView imports its view model by.
	/// </summary>
	public interface IAllDocumentTypesAddEditViewModel
	{
	}
}
