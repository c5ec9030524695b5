namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ListDefinitionFilterView binds to.
    /// </summary>
    public interface IListDefinitionFilterViewModel
    {
    }
}
