namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the MissingSearchResultView binds to.
    /// </summary>
    public interface IMissingSearchResultViewModel
    {
    }
}
