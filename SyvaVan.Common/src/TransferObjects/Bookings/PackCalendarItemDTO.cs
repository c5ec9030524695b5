/*
 * One pack on the booking calendar: its identifier, codes, description, speciality, transfer
 * point, availability status with reason, loan kit flag, pack id and procedure extra.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class PackCalendarItemDTO : TransferObject
    {
        public string Identifier { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public string Speciality { get; set; }

        public string TransferPoint { get; set; }

        public PackAvailabilityStatusEnum Status { get; set; }

        /// <summary>
        /// Text that goes with the Status value.
        /// </summary>
        public string UnavailableReason { get; set; }

        public bool LoanKit { get; set; }

        public Guid PackId { get; set; }

        public string ProcedureExtra { get; set; }

    }
}
