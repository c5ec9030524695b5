namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayMissingItemLabelView imports as its DataContext.
    /// </summary>
    public interface IDisplayMissingItemLabelViewModel
    {
    }
}
