namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the RemoveItemView binds to.
    /// </summary>
    public interface IRemoveItemViewModel
    {
    }
}
