namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplaySecondaryLabelView imports as its DataContext.
    /// </summary>
    public interface IDisplaySecondaryLabelViewModel
    {
    }
}
