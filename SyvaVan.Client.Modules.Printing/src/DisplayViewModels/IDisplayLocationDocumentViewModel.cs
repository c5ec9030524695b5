namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayLocationDocumentView imports as its DataContext.
    /// </summary>
    public interface IDisplayLocationDocumentViewModel
    {
    }
}
