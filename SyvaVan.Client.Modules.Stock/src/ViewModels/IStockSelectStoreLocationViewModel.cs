namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// The stock select store location screen, as its view imports it.
    /// </summary>
    public interface IStockSelectStoreLocationViewModel
    {
    }
}
