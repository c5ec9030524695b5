namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayChecklistView imports as its DataContext.
    /// </summary>
    public interface IDisplayChecklistViewModel
    {
    }
}
