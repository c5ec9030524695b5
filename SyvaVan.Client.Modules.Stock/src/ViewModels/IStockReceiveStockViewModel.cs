namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// The stock receive stock screen, as its view imports it.
    /// </summary>
    public interface IStockReceiveStockViewModel
    {
    }
}
