namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ListDefinitionAddEditView binds to.
    /// </summary>
    public interface IListDefinitionAddEditViewModel
    {
    }
}
