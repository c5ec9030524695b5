namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PackPriorityAddView binds to.
    /// </summary>
    public interface IPackPriorityAddViewModel
    {
    }
}
