namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the BookingPackScheduleView binds to.
    /// </summary>
    public interface IBookingPackScheduleViewModel
    {
    }
}
