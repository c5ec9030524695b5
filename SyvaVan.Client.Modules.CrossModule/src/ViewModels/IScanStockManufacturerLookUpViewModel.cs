namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ScanStockManufacturerLookUpView binds to.
    /// </summary>
    public interface IScanStockManufacturerLookUpViewModel
    {
    }
}
