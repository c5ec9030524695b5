namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ReturnItemView binds to.
    /// </summary>
    public interface IReturnItemViewModel
    {
    }
}
