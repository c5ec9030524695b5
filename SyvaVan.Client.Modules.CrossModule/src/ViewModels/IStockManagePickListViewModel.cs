namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the StockManagePickListView binds to.
    /// </summary>
    public interface IStockManagePickListViewModel
    {
    }
}
