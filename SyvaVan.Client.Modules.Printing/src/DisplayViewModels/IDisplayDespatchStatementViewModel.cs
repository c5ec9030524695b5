namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayDespatchStatementView imports as its DataContext.
    /// </summary>
    public interface IDisplayDespatchStatementViewModel
    {
    }
}
