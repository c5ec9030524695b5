/*
 * Describes one pack to pick for a booking, with its codes, item type, default transfer point,
 * hospital and appointment start.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class BookingPickListDTO : TransferObject
    {
        public String Description { get; set; }

        public String UniqueCode { get; set; }

        public String UserCode { get; set; }

        public String GIAI { get; set; }

        public String ItemType { get; set; }

        public String DefaultTransferPoint { get; set; }

        public DateTimeOffset AppointmentStartTime { get; set; }

        /// <summary>
        /// Midnight of the start's date as seen in the start's own offset; the returned DateTime
        /// has Unspecified kind and no offset.
        /// </summary>
        public DateTime AppointmentDate
        {
            get { return AppointmentStartTime.Date; }
        }

        public String HospitalName { get; set; }

        public String HospitalReferenceNumber { get; set; }
    }
}
