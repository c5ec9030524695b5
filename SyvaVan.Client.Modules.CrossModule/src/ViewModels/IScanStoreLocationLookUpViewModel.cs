namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ScanStoreLocationLookUpView binds to.
    /// </summary>
    public interface IScanStoreLocationLookUpViewModel
    {
    }
}
