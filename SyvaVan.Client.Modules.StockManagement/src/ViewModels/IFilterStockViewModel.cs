namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// The view model FilterStockView imports as its data context.
    /// </summary>
    public interface IFilterStockViewModel
    {
    }
}
