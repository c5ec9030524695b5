namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PickListFilterView binds to.
    /// </summary>
    public interface IPickListFilterViewModel
    {
    }
}
