namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Records the batch numbers of stock items packed on the packing timer.
    /// </summary>
    public interface IIAPAddBatchToStockViewModel
    {
    }
}
