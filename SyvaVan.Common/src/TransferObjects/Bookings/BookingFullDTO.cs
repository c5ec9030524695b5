/*
 * Full booking record passed for viewing and editing. It holds the appointment's reference,
 * consultant, procedure, hospital, times, patient reference, comments and decline reason, together
 * with its booking, availability and procedure-extra statuses. OriginalBookingStatus keeps the
 * status before editing. Packs, loan kits and procedure extras are held as lists, with separate
 * added and removed lists for packs and loan kits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class BookingFullDTO : TransferObject
    {
        public string AppointmentReference { get; set; }

        public string Consultant { get; set; }

        public string ProcedureCode { get; set; }

        public string Hospital { get; set; }

        public BookingStatusEnum BookingStatus { get; set; }

        public BookingAvailabilityStatusEnum BookingAvailabilityStatus { get; set; }

        public BookingProcedureExtraStatusEnum ProcedureExtraStatus { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTimeOffset AppointmentStartTime { get; set; }

        public string Comments { get; set; }

        public string DeclinedReason { get; set; }

        public DateTimeOffset AppointmentEndTime { get; set; }

        public bool LoanKitsAdded { get; set; }

        public string PatientRef { get; set; }

        /// <summary>
        /// Held next to BookingStatus, so the status before an edit can be compared with the
        /// current one.
        /// </summary>
        public BookingStatusEnum OriginalBookingStatus { get; set; }

        public BookingRecalculateTypeEnum RecalculateTypes { get; set; }

        /// <summary>
        /// The constructor leaves this list unset, so it stays null until assigned.
        /// </summary>
        public IList<PackCalendarItemDTO> Packs { get; set; }

        /// <summary>
        /// Packs added during an edit; RemovedPacks holds those taken away.
        /// </summary>
        public IList<PackCalendarItemDTO> AddedPacks { get; set; }

        public IList<LoanKitHeaderDTO> LoanKits { get; set; }

        /// <summary>
        /// Typed as List rather than IList, unlike LoanKits.
        /// </summary>
        public List<LoanKitHeaderDTO>LoanKitsToRemove{get;set;}

        public IList<PackCalendarItemDTO> RemovedPacks { get; set; }

        public List<BookingProcedureExtraDTO> ProcedureExtras { get; set; }

        public List<Guid> ConsultantPreferenceIds { get; set; }

        /// <summary>
        /// Creates every list except Packs, so callers can add to them without a null check.
        /// </summary>
        public BookingFullDTO()
        {
            this.ConsultantPreferenceIds = new List<Guid>();
            this.AddedPacks = new List<PackCalendarItemDTO>();
            this.LoanKits = new List<LoanKitHeaderDTO>();
            this.RemovedPacks = new List<PackCalendarItemDTO>();
            this.LoanKitsToRemove = new List<LoanKitHeaderDTO>();
            this.ProcedureExtras = new List<BookingProcedureExtraDTO>();
        }
    }
}
