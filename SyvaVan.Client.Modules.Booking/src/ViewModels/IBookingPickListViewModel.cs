namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Produces and prints a booking pick list.
    /// </summary>
    public interface IBookingPickListViewModel
    {
    }
}
