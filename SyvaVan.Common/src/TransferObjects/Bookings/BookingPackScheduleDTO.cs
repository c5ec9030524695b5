/*
 * Describes one pack's place in the booking schedule: pack codes, appointment details and the pack
 * processing window. Two read-only properties format the appointment times and date, and both
 * return empty results when IsDummyResponse is set.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class BookingPackScheduleDTO : TransferObject
    {
        public String Description { get; set; }

        public String UniqueCode { get; set; }

        public String UserCode { get; set; }

        public String GIAI { get; set; }

        public String AppointmentReference { get; set; }

        public String Consultant { get; set; }

        public String Hospital { get; set; }

        public DateTimeOffset AppointmentStartTime { get; set; }

        public DateTimeOffset AppointmentEndTime { get; set; }

        public String PatientRef { get; set; }

        public DateTimeOffset PackProcessingStartTime { get; set; }

        public DateTimeOffset PackProcessingEndTime { get; set; }

        public Boolean IsDummyResponse { get; set; }

        /// <summary>
        /// Joins the start and end clock times in their own offsets; for example, 09:00:00 and
        /// 10:30:00 give "09:00:00-10:30:00".
        /// </summary>
        public String AppointmentTime
        {
            get { return IsDummyResponse ? String.Empty : AppointmentStartTime.ToString("HH:mm:ss") + "-" + AppointmentEndTime.ToString("HH:mm:ss"); }
        }

        /// <summary>
        /// Date takes the start's calendar date in its own offset; the cast then treats that
        /// unspecified-kind DateTime as local time, so the result carries the machine's local
        /// offset.
        /// </summary>
        public DateTimeOffset? AppointmentDate
        {
            get { return IsDummyResponse ? (DateTimeOffset?)null : (DateTimeOffset)AppointmentStartTime.Date; }
        }
    }
}
