namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayStockIssueNoteView imports as its DataContext.
    /// </summary>
    public interface IDisplayStockIssueNoteViewModel
    {
    }
}
