namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Looks up the stock of a soft pack by scan.
    /// </summary>
    public interface IScanSoftPackStockLookUpViewModel
    {
    }
}
