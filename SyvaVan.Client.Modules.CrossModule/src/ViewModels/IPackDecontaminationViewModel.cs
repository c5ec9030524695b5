namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PackDecontaminationView binds to.
    /// </summary>
    public interface IPackDecontaminationViewModel
    {
    }
}
