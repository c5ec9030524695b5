namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ModulePackPriorityView binds to.
    /// </summary>
    public interface IModulePackPriorityViewModel
    {
    }
}
