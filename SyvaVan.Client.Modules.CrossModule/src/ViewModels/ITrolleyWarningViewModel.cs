namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the TrolleyWarningView binds to.
    /// </summary>
    public interface ITrolleyWarningViewModel
    {
    }
}
