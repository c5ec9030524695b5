/*
 * Holds search criteria for a paged list of consultant preferences. It has text fields for
 * consultant, procedure and pack codes, an inactive flag, and id lists to include, exclude, or
 * match by chapter, procedure, speciality and hospital.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferenceFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Always reports that paging is required.
        /// </summary>
        public override Boolean IsPagingRequired { get { return true; } }

        public Boolean IncludeInactive { get; set; }

        public String ConsultantReference { get; set; }

        public String ConsultantLastName { get; set; }

        public String ProcedureDescription { get; set; }

        public String PreferredPackCode { get; set; }

        public String AlternativePackCode { get; set; }

        /// <summary>
        /// No id list is initialised, so each is null unless assigned.
        /// </summary>
        public List<Guid> IncludeIds { get; set; }

        public List<Guid> ExcludeIds { get; set; }

        public List<Guid> ChapterIds { get; set; }

        public List<Guid> ProcedureIds { get; set; }

        public List<Guid> SpecialityIds { get; set; }

        public List<Guid> HospitalIds { get; set; }
    }
}
