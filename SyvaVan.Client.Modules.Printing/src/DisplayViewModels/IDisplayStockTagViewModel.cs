namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayStockTagView imports as its DataContext.
    /// </summary>
    public interface IDisplayStockTagViewModel
    {
    }
}
