namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Filter of the theatre bookings grid.
    /// </summary>
    public interface IBookingModuleFilterViewModel
    {
    }
}
