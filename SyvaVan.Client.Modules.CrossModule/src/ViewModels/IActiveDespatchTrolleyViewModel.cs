namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ActiveDespatchTrolleyView binds to.
    /// </summary>
    public interface IActiveDespatchTrolleyViewModel
    {
    }
}
