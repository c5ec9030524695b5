/*
 * Selects by one pack id and an appointment start date; neither is nullable, so each always
 * carries a value.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class BookingPackFilterDTO : FilterTransferObject
    {
        public Guid PackId { get; set; }

        public DateTimeOffset AppointmentStartDateFrom { get; set; }
    }
}
