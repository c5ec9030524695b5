namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// The view model StockAssociatedPackView imports as its data context.
    /// </summary>
    public interface IStockAssociatedPackViewModel
    {
    }
}
