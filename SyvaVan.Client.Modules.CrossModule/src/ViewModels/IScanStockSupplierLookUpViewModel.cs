namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ScanStockSupplierLookUpView binds to.
    /// </summary>
    public interface IScanStockSupplierLookUpViewModel
    {
    }
}
