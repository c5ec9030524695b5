/*
 * Declares the single operation that outputs a booking pick list from supplied rows.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.Services
{
    public interface IBookingPrintService
    {
        void ProduceBookingPickList(IList<BookingPickListDTO> data);
    }
}
