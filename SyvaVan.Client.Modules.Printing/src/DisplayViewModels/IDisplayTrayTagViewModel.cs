namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayTrayTagView imports as its DataContext.
    /// </summary>
    public interface IDisplayTrayTagViewModel
    {
    }
}
