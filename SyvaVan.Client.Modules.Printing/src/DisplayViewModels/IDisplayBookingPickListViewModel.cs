namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayBookingPickListView imports as its DataContext.
    /// </summary>
    public interface IDisplayBookingPickListViewModel
    {
    }
}
