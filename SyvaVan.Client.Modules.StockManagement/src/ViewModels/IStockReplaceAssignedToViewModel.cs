namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// The view model StockReplaceAssignedToView imports as its data context.
    /// </summary>
    public interface IStockReplaceAssignedToViewModel
    {
    }
}
