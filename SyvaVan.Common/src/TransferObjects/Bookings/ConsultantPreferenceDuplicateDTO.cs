/*
 * Holds two sets of consultant, procedure and hospital ids. One set is marked Source and comes
 * with the source preference id; the other is unmarked.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferenceDuplicateDTO : TransferObject
    {
        public Guid ConsultantId { get; set; }

        public Guid ProcedureId { get; set; }

        public Guid HospitalId { get; set; }

        public Guid SourceConsultantPreferenceId { get; set; }

        public Guid SourceConsultantId { get; set; }

        public Guid SourceProcedureId { get; set; }

        public Guid SourceHospitalId { get; set; }
    }
}
