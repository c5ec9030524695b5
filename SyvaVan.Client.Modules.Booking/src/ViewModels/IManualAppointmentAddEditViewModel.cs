using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Add and edit screen for one manual appointment.
    /// </summary>
    public interface IManualAppointmentAddEditViewModel : IAddEditViewModel<ManualAppointmentFullDTO>
    {
    }
}
