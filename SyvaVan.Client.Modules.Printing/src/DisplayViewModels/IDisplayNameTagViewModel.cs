namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayNameTagView imports as its DataContext.
    /// </summary>
    public interface IDisplayNameTagViewModel
    {
    }
}
