namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayTrayFlyerView imports as its DataContext.
    /// </summary>
    public interface IDisplayTrayFlyerViewModel
    {
    }
}
