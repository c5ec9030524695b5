namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ModulePacksInAreaView binds to.
    /// </summary>
    public interface IModulePacksInAreaViewModel
    {
    }
}
