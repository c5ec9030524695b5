namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayTransferNoteView imports as its DataContext.
    /// </summary>
    public interface IDisplayTransferNoteViewModel
    {
    }
}
