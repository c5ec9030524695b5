namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the WarningView binds to.
    /// </summary>
    public interface IWarningViewModel
    {
    }
}
