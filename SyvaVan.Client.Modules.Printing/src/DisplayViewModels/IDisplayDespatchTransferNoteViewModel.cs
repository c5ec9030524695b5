namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayDespatchTransferNoteView imports as its DataContext.
    /// </summary>
    public interface IDisplayDespatchTransferNoteViewModel
    {
    }
}
