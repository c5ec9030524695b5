/*
 * Defines the manual appointment shapes: a paged filter by reference and inactive flag, and a
 * versioned base with reference and creation date. A full form adds consultant, procedure,
 * hospital, start, duration and patient reference, and a header form adds operator, booking status
 * and an active flag.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class ManualAppointmentFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Always reports that paging is required.
        /// </summary>
        public override Boolean IsPagingRequired { get { return true; } }

        public Boolean IncludeInactive { get; set; }

        public String AppointmentRef { get; set; }
    }

    public sealed class ManualAppointmentFullDTO : ManualAppointmentDTO
    {
        public Guid ConsultantId { get; set; }

        public Guid ProcedureId { get; set; }

        public Guid HospitalId { get; set; }

        /// <summary>
        /// The start is split into an optional date and an optional time of day, so either can be
        /// set without the other.
        /// </summary>
        public DateTime? AppointmentStartDate { get; set; }

        public TimeSpan? AppointmentStartTime { get; set; }

        public Int32 AppointmentDuration { get; set; }

        public String PatientRef { get; set; }

        public Guid? ConsultantPreferenceId { get; set; }

        public DateTime? OriginalAppointmentStartDate { get; set; }
    }

    public class ManualAppointmentDTO : VersionedObject
    {
        public String AppointmentReference { get; set; }

        public DateTime CreationDate { get; set; }
    }

    public sealed class ManualAppointmentHeaderDTO : ManualAppointmentDTO
    {
        public String CreationOperatorName { get; set; }

        public String BookingStatus { get; set; }

        public Boolean IsActiveBooking { get; set; }
    }
}
