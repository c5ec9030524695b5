using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving a Booking Workstation
    /// </summary>
    public sealed class SaveBookingWorkstationRequest : SaveEntityRequest<BookingWorkstationDTO>
    {

    }
}
