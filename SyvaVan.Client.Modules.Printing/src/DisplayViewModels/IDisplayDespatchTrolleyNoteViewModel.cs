namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayDespatchTrolleyNoteView imports as its DataContext.
    /// </summary>
    public interface IDisplayDespatchTrolleyNoteViewModel
    {
    }
}
