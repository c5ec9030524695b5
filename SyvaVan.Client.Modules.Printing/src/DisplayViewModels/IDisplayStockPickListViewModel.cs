namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayStockPickListView imports as its DataContext.
    /// </summary>
    public interface IDisplayStockPickListViewModel
    {
    }
}
