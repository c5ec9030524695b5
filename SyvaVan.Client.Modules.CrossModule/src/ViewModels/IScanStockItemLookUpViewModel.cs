namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ScanStockItemLookUpView binds to.
    /// </summary>
    public interface IScanStockItemLookUpViewModel
    {
    }
}
