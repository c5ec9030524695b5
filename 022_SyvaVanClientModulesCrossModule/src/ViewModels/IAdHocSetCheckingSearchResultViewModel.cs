namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the AdHocSetCheckingSearchResultView binds to.
    /// </summary>
    public interface IAdHocSetCheckingSearchResultViewModel
    {
    }
}
