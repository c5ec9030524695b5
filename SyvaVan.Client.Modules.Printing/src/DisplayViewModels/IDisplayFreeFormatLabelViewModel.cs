namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayFreeFormatLabelView imports as its DataContext.
    /// </summary>
    public interface IDisplayFreeFormatLabelViewModel
    {
    }
}
