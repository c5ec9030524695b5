namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// The view model ReplaceStockDescriptionView imports as its data context.
    /// </summary>
    public interface IReplaceStockDescriptionViewModel
    {
    }
}
