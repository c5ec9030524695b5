/*
 * Summary row of a booking with appointment, consultant, procedure, hospital and patient details,
 * its three statuses, and the times of creation, the appointment and the last calculator update.
 * Pack availability is carried as two ready-made strings.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    using System;
    using SyvaVan.Common.Enums;
	
	public sealed class BookingHeaderDTO : TransferObject 
	{
	    /// <summary>
	    /// Starts ConsultantPreferenceIds as an empty list so it is never null on a new instance.
	    /// </summary>
	    public BookingHeaderDTO()
	    {
	        this.ConsultantPreferenceIds = new List<Guid>();
	    }

        public string AppointmentReference { get; set; }

        public string Consultant { get; set; }

        public string ConsultantReference { get; set; }

        public string ProcedureCode { get; set; }

        public string Procedure { get; set; }

        public string Hospital { get; set; }

	    public IList<Guid> ConsultantPreferenceIds { get; set; }

        public BookingStatusEnum BookingStatus { get; set; }

        public BookingAvailabilityStatusEnum BookingAvailabilityStatus { get; set; }

        public BookingProcedureExtraStatusEnum ProcedureExtraStatus { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTimeOffset AppointmentStartTime { get; set; }

        public DateTimeOffset AppointmentEndTime { get; set; }

        public string PatientRef { get; set; }

        /// <summary>
        /// Nullable, so a booking can carry no calculator update time.
        /// </summary>
        public DateTime? LastBookingCalculatorUpdateDate { get; set; }

        /// <summary>
        /// Plain text, not a list; UnavailablePacks is the same.
        /// </summary>
        public string AvailablePacks { get; set; }

        public string UnavailablePacks { get; set; }
	}
}
