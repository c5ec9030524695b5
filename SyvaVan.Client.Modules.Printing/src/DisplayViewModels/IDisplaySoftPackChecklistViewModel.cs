namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplaySoftPackChecklistView imports as its DataContext.
    /// </summary>
    public interface IDisplaySoftPackChecklistViewModel
    {
    }
}
