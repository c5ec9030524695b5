namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PackItemLookupView binds to.
    /// </summary>
    public interface IPackItemLookupViewModel
    {
    }
}
