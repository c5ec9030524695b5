namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayDespatchDeliveryNoteView imports as its DataContext.
    /// </summary>
    public interface IDisplayDespatchDeliveryNoteViewModel
    {
    }
}
