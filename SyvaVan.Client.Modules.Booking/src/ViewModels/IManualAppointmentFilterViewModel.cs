using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Filter of the manual appointment list.
    /// </summary>
    public interface IManualAppointmentFilterViewModel : IEditFilterSearchViewModel<ManualAppointmentFilterDTO>
    {
    }
}
