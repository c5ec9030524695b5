namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ScanStockLookUpView binds to.
    /// </summary>
    public interface IScanStockLookUpViewModel
    {
    }
}
