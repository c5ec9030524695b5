namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// The view model StockAssociatedPackHistoryView imports as its data context.
    /// </summary>
    public interface IStockAssociatedPackHistoryViewModel
    {
    }
}
