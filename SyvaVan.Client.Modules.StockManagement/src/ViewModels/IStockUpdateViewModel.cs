namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// The view model StockUpdateView imports as its data context.
    /// </summary>
    public interface IStockUpdateViewModel
    {
    }
}
