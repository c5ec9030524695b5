/*
 * Adds flat fields to the base consultant preference: consultant reference and names, chapter,
 * procedure code, description and id, specialities text, and counts of tray sets and procedure
 * extras.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class ConsultantPreferenceHeaderDTO : ConsultantPreferenceDTO
    {
        public String ConsultantReference { get; set; }

        public String ConsultantFullName { get; set; }

        public String ConsultantFirstName { get; set; }

        public String ConsultantLastName { get; set; }

        public String ChapterName { get; set; }

        public String ProcedureCode { get; set; }

        public String ProcedureDescription { get; set; }

        public Guid ProcedureId { get; set; }

        /// <summary>
        /// Both counts are plain integers set by whoever fills the object; nothing here derives
        /// them from a list.
        /// </summary>
        public Int32 NumOfTraySets { get; set; }

        public Int32 NumOfProcedureExtras { get; set; }

        public String Specialities { get; set; }
    }
}
