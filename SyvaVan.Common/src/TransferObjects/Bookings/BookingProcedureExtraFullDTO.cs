/*
 * Gathers a booking's procedure extra status, two declaration flags, the selected extras and the
 * linked consultant preference ids.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class BookingProcedureExtraFullDTO : TransferObject
    {
        /// <summary>
        /// Both lists start empty so callers can add to them without a null check, though the
        /// setters can still replace them with null.
        /// </summary>
        public BookingProcedureExtraFullDTO()
        {
            ProcedureExtras = new List<BookingProcedureExtraDTO>();
            ConsultantPreferenceIds = new List<Guid>();
        }

        public BookingProcedureExtraStatusEnum ProcedureExtraStatus { get; set; }

        public Boolean ProcedureExtraDeclaration { get; set; }

        public Boolean ProcedureExtraExternalKitDeclaration { get; set; }

        public List<BookingProcedureExtraDTO> ProcedureExtras { get; set; }

        public List<Guid> ConsultantPreferenceIds { get; set; }
    }
}
