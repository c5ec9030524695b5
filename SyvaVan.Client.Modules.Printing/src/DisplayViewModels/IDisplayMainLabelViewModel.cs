namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayMainLabelView imports as its DataContext.
    /// </summary>
    public interface IDisplayMainLabelViewModel
    {
    }
}
