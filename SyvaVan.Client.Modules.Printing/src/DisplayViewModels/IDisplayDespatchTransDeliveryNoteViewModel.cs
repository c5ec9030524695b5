namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayDespatchTransDeliveryNoteView imports as its DataContext.
    /// </summary>
    public interface IDisplayDespatchTransDeliveryNoteViewModel
    {
    }
}
