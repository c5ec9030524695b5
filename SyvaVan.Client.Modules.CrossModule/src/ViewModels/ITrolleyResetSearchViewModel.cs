namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the TrolleyResetSearchView binds to.
    /// </summary>
    public interface ITrolleyResetSearchViewModel
    {
    }
}
